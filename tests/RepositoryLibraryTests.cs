using System;
using System.Linq;
using Sellerix.DAL.IRepositories;
using Xunit;

namespace Repositories.Tests
{
    public class RepositoryLibraryTests
    {
        private interface IUnimplementedRepository : IRepository { }

        [Fact]
        public void GetCreatesOneRepositoryPerInterface()
        {
            using var library = new Library();

            Assert.Same(library.Get<IFruitRepository>(), library.Get<IFruitRepository>());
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
            Assert.Equal(2, fruits.Count());
        }
    }
}
