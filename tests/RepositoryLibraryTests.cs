/*
 * Checks library behaviour through the test Library and GenericLibrary: one repository per
 * interface with a fixed error for none, LINQ over saved rows, the mapped table name, saving per
 * library and disposal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sellerix.DAL.IRepositories;
using Xunit;

namespace Repositories.Tests
{
    public class RepositoryLibraryTests
    {
        /// <summary>
        /// Private, so only code inside this class could implement it; the test relies on Get
        /// finding no implementation.
        /// </summary>
        private interface IUnimplementedRepository : IRepository { }

        [Fact]
        public void GetCreatesOneRepositoryPerInterface()
        {
            using var library = new Library();

            Assert.Same(library.Get<IFruitRepository>(), library.Get<IFruitRepository>());
            // Assert.Throws matches the exact type, so a derived exception type would fail the
            // test.
            var error = Assert.Throws<Exception>(() => library.Get<IUnimplementedRepository>());
            Assert.Equal("There are no repository that implements IUnimplementedRepository.", error.Message);
        }

        [Fact]
        public void LinqQueriesARepositoryOverSavedRows()
        {
            using var library = new Library();
            library.Context.ExecuteSql("INSERT INTO fruit_rows (Name) VALUES ('apple'), ('pear')");
            var fruits = library.Get<IFruitRepository>();

            Assert.Equal(new[] { "pear" }, fruits.Where(fruit => fruit.Name.StartsWith("p")).Select(fruit => fruit.Name));
            Assert.Equal(2, fruits.ToList().Count);
        }

        [Fact]
        public void GetTableNameGivesTheMappedTable()
        {
            using var library = new Library();

            // The test Fruit maps to fruit_rows, so this shows the store table name rather than
            // the class or set name.
            Assert.Equal("fruit_rows", library.GetTableName<Fruit>());
        }

        [Fact]
        public async Task SaveChangesAsyncWritesPendingRecordsAndReturnsTheCount()
        {
            using var library = new Library();
            using var generic = new GenericLibrary();
            library.Get<IFruitRepository>().Add(new Fruit { Name = "apple" });
            generic.Get<IFruitRepository>().AddRange(new[] { new Fruit { Name = "pear" }, new Fruit { Name = "plum" } });

            // Each library saves only its own context: 1 for the library, 2 for the generic one,
            // not 3.
            Assert.Equal(1, await library.SaveChangesAsync());
            Assert.Equal(2, await generic.SaveChangesAsync());
            Assert.Equal(1, library.Get<IFruitRepository>().Count());
            Assert.Equal(2, generic.Get<IFruitRepository>().Count());
        }

        [Fact]
        public void DisposeDisposesTheContext()
        {
            var library = new Library();
            library.Dispose();

            // A disposed EF context throws InvalidOperationException on use, so this shows Dispose
            // reached the context.
            Assert.Throws<InvalidOperationException>(() => library.Context.Set<Fruit>().Count());
        }
    }
}
