/*
 * Checks the six keyed repository interfaces through identical xUnit tests that differ only in
 * arity, key values and which remove form they call; each test builds and disposes its own
 * Library.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Repositories.Tests
{
    /// <summary>
    /// One test a keyed base: FindOrCreate twice before saving, the lookups after saving, then
    /// Remove or RemoveAsync by key. Distinct key values catch parts handed on in the wrong order.
    /// </summary>
    public class KeyedRepositoryTests
    {
        [Fact]
        public async Task KeyedByOnePart()
        {
            using var library = new Library();
            var fruits = library.Get<IFruitRepository>();
            // The synchronous FindOrCreate runs first and its async twin second, so both forms are
            // shown to share one pending record.
            var fruit = fruits.FindOrCreate("apple");
            Assert.Same(fruit, await fruits.FindOrCreateAsync("apple"));
            // 1 proves the repeated FindOrCreate added nothing of its own; the save is called on
            // the library yet writes the repository's record.
            Assert.Equal(1, await library.SaveChangesAsync());

            // From here on the record is saved, so the saved-only lookups Any, Count and Find can
            // see it.
            Assert.True(fruits.Any("apple"));
            Assert.True(await fruits.AnyAsync("apple"));
            Assert.Equal(1, fruits.Count("apple"));
            Assert.Equal(1, await fruits.CountAsync("apple"));
            // Same, not Equal: the lookup must hand back the tracked instance rather than a fresh
            // copy.
            Assert.Same(fruit, fruits.Find("apple"));
            Assert.Same(fruit, await fruits.FindAsync("apple"));
            // A single string argument binds to the keyed Remove, not Remove(Fruit), and it
            // returns the instance created above.
            Assert.Same(fruit, fruits.Remove("apple"));
            await library.SaveChangesAsync();
            // Enumerating the repository after the save queries the table, so Assert.Empty shows
            // the row deleted, not just detached.
            Assert.Empty(fruits);
        }

        [Fact]
        public async Task KeyedByTwoParts()
        {
            using var library = new Library();
            var items = library.Get<IItemRepository2>();
            // Key values alternate int and string by position, 1, "b", 3, "d", 5, "f", each test
            // using the first parts it needs.
            var item = items.FindOrCreate(1, "b");
            Assert.Same(item, await items.FindOrCreateAsync(1, "b"));
            Assert.Equal(1, await library.SaveChangesAsync());

            // Sync and async forms are each asserted, so a fault in only one of them fails the
            // test.
            Assert.True(items.Any(1, "b"));
            Assert.True(await items.AnyAsync(1, "b"));
            Assert.Equal(1, items.Count(1, "b"));
            Assert.Equal(1, await items.CountAsync(1, "b"));
            Assert.Same(item, items.Find(1, "b"));
            Assert.Same(item, await items.FindAsync(1, "b"));
            // Even arities remove with RemoveAsync and odd ones with Remove, so each form is
            // covered at every other arity.
            Assert.Same(item, await items.RemoveAsync(1, "b"));
            await library.SaveChangesAsync();
            Assert.Empty(items);
        }

        [Fact]
        public async Task KeyedByThreeParts()
        {
            using var library = new Library();
            var items = library.Get<IItemRepository3>();
            var item = items.FindOrCreate(1, "b", 3);
            Assert.Same(item, await items.FindOrCreateAsync(1, "b", 3));
            Assert.Equal(1, await library.SaveChangesAsync());

            Assert.True(items.Any(1, "b", 3));
            Assert.True(await items.AnyAsync(1, "b", 3));
            Assert.Equal(1, items.Count(1, "b", 3));
            Assert.Equal(1, await items.CountAsync(1, "b", 3));
            Assert.Same(item, items.Find(1, "b", 3));
            Assert.Same(item, await items.FindAsync(1, "b", 3));
            Assert.Same(item, items.Remove(1, "b", 3));
            await library.SaveChangesAsync();
            Assert.Empty(items);
        }

        [Fact]
        public async Task KeyedByFourParts()
        {
            using var library = new Library();
            var items = library.Get<IItemRepository4>();
            var item = items.FindOrCreate(1, "b", 3, "d");
            Assert.Same(item, await items.FindOrCreateAsync(1, "b", 3, "d"));
            Assert.Equal(1, await library.SaveChangesAsync());

            Assert.True(items.Any(1, "b", 3, "d"));
            Assert.True(await items.AnyAsync(1, "b", 3, "d"));
            Assert.Equal(1, items.Count(1, "b", 3, "d"));
            Assert.Equal(1, await items.CountAsync(1, "b", 3, "d"));
            Assert.Same(item, items.Find(1, "b", 3, "d"));
            Assert.Same(item, await items.FindAsync(1, "b", 3, "d"));
            Assert.Same(item, await items.RemoveAsync(1, "b", 3, "d"));
            await library.SaveChangesAsync();
            Assert.Empty(items);
        }

        [Fact]
        public async Task KeyedByFiveParts()
        {
            using var library = new Library();
            var items = library.Get<IItemRepository5>();
            var item = items.FindOrCreate(1, "b", 3, "d", 5);
            Assert.Same(item, await items.FindOrCreateAsync(1, "b", 3, "d", 5));
            Assert.Equal(1, await library.SaveChangesAsync());

            Assert.True(items.Any(1, "b", 3, "d", 5));
            Assert.True(await items.AnyAsync(1, "b", 3, "d", 5));
            Assert.Equal(1, items.Count(1, "b", 3, "d", 5));
            Assert.Equal(1, await items.CountAsync(1, "b", 3, "d", 5));
            Assert.Same(item, items.Find(1, "b", 3, "d", 5));
            Assert.Same(item, await items.FindAsync(1, "b", 3, "d", 5));
            // Five key arguments fit only the keyed overload, so this cannot bind to
            // Remove(TEntry) or Remove(IEnumerable<TEntry>).
            Assert.Same(item, items.Remove(1, "b", 3, "d", 5));
            await library.SaveChangesAsync();
            Assert.Empty(items);
        }

        [Fact]
        public async Task KeyedBySixParts()
        {
            using var library = new Library();
            var items = library.Get<IItemRepository6>();
            // The six-part case is the widest interface declared, so these values, 1 to "f", fill
            // every key position.
            var item = items.FindOrCreate(1, "b", 3, "d", 5, "f");
            Assert.Same(item, await items.FindOrCreateAsync(1, "b", 3, "d", 5, "f"));
            Assert.Equal(1, await library.SaveChangesAsync());

            Assert.True(items.Any(1, "b", 3, "d", 5, "f"));
            Assert.True(await items.AnyAsync(1, "b", 3, "d", 5, "f"));
            Assert.Equal(1, items.Count(1, "b", 3, "d", 5, "f"));
            Assert.Equal(1, await items.CountAsync(1, "b", 3, "d", 5, "f"));
            Assert.Same(item, items.Find(1, "b", 3, "d", 5, "f"));
            Assert.Same(item, await items.FindAsync(1, "b", 3, "d", 5, "f"));
            Assert.Same(item, await items.RemoveAsync(1, "b", 3, "d", 5, "f"));
            await library.SaveChangesAsync();
            Assert.Empty(items);
        }
    }
}
