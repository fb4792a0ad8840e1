/*
 * Covers repository members over the test Library: adds and removes through saves, keyed lookups
 * on pending versus saved records, null and missing removals, and repositories that change what
 * their queries read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Repositories.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public async Task AddAndRemoveReachTheDatabaseOnSave()
        {
            using var library = new Library();
            var fruits = library.Get<IFruitRepository>();
            var apple = fruits.Add(new Fruit { Name = "apple" });
            // AddRange takes a sequence; with Add's apple, four records are pending for one save.
            fruits.AddRange(new[] { new Fruit { Name = "fig" }, new Fruit { Name = "pear" }, new Fruit { Name = "plum" } });
            await library.SaveChangesAsync();
            Assert.Equal(4, fruits.Count());

            fruits.Remove(apple);
            // ToList runs the query first, so Remove gets the loaded pear and plum as a list.
            fruits.Remove(fruits.Where(fruit => fruit.Name.StartsWith("p")).ToList());
            await library.SaveChangesAsync();

            Assert.Equal(new[] { "fig" }, fruits.Select(fruit => fruit.Name));
        }

        [Fact]
        public async Task QueriesReadTheLibraryContextEvenWhenTheConstructorGaveAnother()
        {
            using var library = new Library();
            // Per the test's name, this repository's constructor receives another context; the
            // assertion shows its writes and queries go through the library's.
            var fruits = library.Get<IOwnContextFruitRepository>();
            fruits.Add(new Fruit { Name = "apple" });
            await library.SaveChangesAsync();

            Assert.Equal(new[] { "apple" }, fruits.Select(fruit => fruit.Name));
        }

        [Fact]
        public void FindAllPrefersPendingRecordsWhileAnyCountAndFindSeeSavedRowsOnly()
        {
            using var library = new Library();
            library.Context.ExecuteSql("INSERT INTO fruit_rows (Name) VALUES ('apple'), ('fig')");
            var fruits = library.Get<IFruitRepository>();
            // apple is pending with the same key as the saved apple; pear is pending only.
            var apple = fruits.Add(new Fruit { Name = "apple" });
            fruits.Add(new Fruit { Name = "pear" });

            Assert.Same(apple, fruits.FindAll("apple"));
            Assert.NotSame(apple, fruits.Find("apple"));
            Assert.Equal("fig", fruits.FindAll("fig").Name);
            Assert.False(fruits.Any("pear"));
            Assert.Equal(0, fruits.Count("pear"));
            Assert.Null(fruits.Find("pear"));
        }

        [Fact]
        public async Task RemoveOfNothingReturnsNullWithoutReachingTheSet()
        {
            using var library = new Library();
            var fruits = library.Get<IFruitRepository>();

            // The casts pick Remove(Fruit) and Remove(IEnumerable<Fruit>); a bare null would match
            // several overloads.
            Assert.Null(fruits.Remove((Fruit)null));
            Assert.Null(fruits.Remove((IEnumerable<Fruit>)null));
            // A key with no row returns null instead of throwing.
            Assert.Null(await fruits.RemoveAsync("missing"));
        }

        [Fact]
        public void SelectOverrideNarrowsLinqQueries()
        {
            using var library = new Library();
            library.Context.ExecuteSql("INSERT INTO fruit_rows (Name) VALUES ('apple'), ('pear'), ('plum')");
            // This repository narrows what it exposes: of apple, pear and plum, only pear and plum
            // come back, for projections and ToList alike.
            var fruits = library.Get<INarrowedFruitRepository>();

            Assert.Equal(new[] { "pear", "plum" }, fruits.Select(fruit => fruit.Name).OrderBy(name => name));
            Assert.Equal(2, fruits.ToList().Count);
        }
    }
}
