/*
 * Sets up an Entity Framework 6 test fixture on SQLite: a configuration that gives every
 * connection a fresh temporary database file, a context whose constructor creates the two tables
 * by hand, and repositories over those tables. The Fruit repositories cover a single string key, a
 * filtered base query and a repository built with a context of its own. The Item repositories
 * match the first two to six columns of Item through their ByPk and CreateDefault overrides.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Sellerix.DAL.IRepositories;
using Sellerix.DAL.Repositories;
using Sellerix.DAL.Repositories.BaseRepositories;
using Sellerix.DAL.Repositories.DbHelper;

namespace Repositories.Tests
{
    /// <summary>
    /// SQLite stands in for the production database server: each context gets a new database file.
    /// </summary>
    public class SqliteConfiguration : DbConfiguration, IDbConnectionFactory
    {
        public SqliteConfiguration()
        {
            // Both invariant names map to SQLite, so a provider looked up under either name
            // resolves to it.
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            // EF6 needs provider services to generate SQL; they come from the EF6 factory but are
            // registered under the plain ADO.NET name.
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            // With this class as the default connection factory, a context built from a name or
            // connection string gets its connection from CreateConnection.
            SetDefaultConnectionFactory(this);
            // A null initializer turns off database initialization for TestContext, so nothing
            // creates the schema automatically; the TestContext constructor does that instead.
            SetDatabaseInitializer<TestContext>(null);
        }

        /// <summary>
        /// The argument is ignored. Each call to GetTempFileName creates a new empty file with a
        /// unique name, which SQLite opens as an empty database, so no two connections share data.
        /// The files are not deleted here.
        /// </summary>
        public DbConnection CreateConnection(string nameOrConnectionString)
            => new SQLiteConnection($"Data Source={Path.GetTempFileName()}");
    }

    /// <summary>
    /// This name must match the table created in the TestContext constructor.
    /// </summary>
    [Table("fruit_rows")]
    public class Fruit
    {
        [Key]
        public string Name { get; set; }
    }

    /// <summary>
    /// Keyed by Id alone in the database; the repositories below match its first one to six
    /// columns.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Without this, EF would treat an int key named Id as store-generated. With None, the Id
        /// set in CreateDefault is written as given.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
        public string P2 { get; set; }
        public int P3 { get; set; }
        public string P4 { get; set; }
        public int P5 { get; set; }
        public string P6 { get; set; }
    }

    public class TestContext : BaseEntityContext
    {
        public DbSet<Fruit> Fruits { get; set; }
        public DbSet<Item> Items { get; set; }

        /// <summary>
        /// Creates the tables in one command, so the query count starts at one.
        /// </summary>
        public TestContext()
        {
            // Both statements travel in one string. If a property is added to Fruit or Item, its
            // column must be added here as well, or queries against it fail.
            ExecuteSql("CREATE TABLE fruit_rows (Name TEXT PRIMARY KEY); "
                + "CREATE TABLE Items (Id INTEGER PRIMARY KEY, P2 TEXT, P3 INTEGER, P4 TEXT, P5 INTEGER, P6 TEXT)");
        }
    }

    public class Library : RepositoryLibrary
    {
        public Library() : base(new TestContext()) { }
    }

    public class GenericLibrary : RepositoryLibrary<TestContext> { }

    public interface IFruitRepository : IRepository<Fruit, string> { }

    public class FruitRepository : BaseRepository<Fruit, string>, IFruitRepository
    {
        public FruitRepository() : base(null) { }

        /// <summary>
        /// For example, ByPk("pear") matches only the row whose Name is "pear".
        /// </summary>
        protected override Expression<Func<Fruit, bool>> ByPk(string pk) => fruit => fruit.Name == pk;
        /// <summary>
        /// The new Fruit has only its key set, and whatever Add returns is passed back to the
        /// caller.
        /// </summary>
        protected override Fruit CreateDefault(string pk) => Add(new Fruit { Name = pk });
    }

    public interface INarrowedFruitRepository : IRepository<Fruit> { }

    public class NarrowedFruitRepository : BaseRepository<Fruit>, INarrowedFruitRepository
    {
        public NarrowedFruitRepository() : base(null) { }

        /// <summary>
        /// Every query built on Select inherits this filter: with "pear", "plum" and "apple"
        /// stored, only the first two are seen.
        /// </summary>
        protected override IQueryable<Fruit> Select() => base.Select().Where(fruit => fruit.Name.StartsWith("p"));
    }

    public interface IOwnContextFruitRepository : IRepository<Fruit> { }

    /// <summary>
    /// Built with a context of its own, which Init replaces with the library's.
    /// </summary>
    public class OwnContextFruitRepository : BaseRepository<Fruit>, IOwnContextFruitRepository
    {
        public OwnContextFruitRepository() : base(new TestContext()) { }
    }

    public interface IItemRepository2 : IRepository<Item, int, string> { }
    public interface IItemRepository3 : IRepository<Item, int, string, int> { }
    public interface IItemRepository4 : IRepository<Item, int, string, int, string> { }
    public interface IItemRepository5 : IRepository<Item, int, string, int, string, int> { }
    public interface IItemRepository6 : IRepository<Item, int, string, int, string, int, string> { }

    public class ItemRepository2 : BaseRepository<Item, int, string>, IItemRepository2
    {
        public ItemRepository2() : base(null) { }
        /// <summary>
        /// The table's key is Id alone. After CreateDefault(1, "a"), ByPk(1, "b") finds nothing,
        /// yet CreateDefault(1, "b") adds a second row with Id 1, which the Items primary key
        /// rejects when it is saved.
        /// </summary>
        protected override Expression<Func<Item, bool>> ByPk(int id, string p2) => item => item.Id == id && item.P2 == p2;
        protected override Item CreateDefault(int id, string p2) => Add(new Item { Id = id, P2 = p2 });
    }

    public class ItemRepository3 : BaseRepository<Item, int, string, int>, IItemRepository3
    {
        public ItemRepository3() : base(null) { }
        protected override Expression<Func<Item, bool>> ByPk(int id, string p2, int p3) => item => item.Id == id && item.P2 == p2 && item.P3 == p3;
        protected override Item CreateDefault(int id, string p2, int p3) => Add(new Item { Id = id, P2 = p2, P3 = p3 });
    }

    public class ItemRepository4 : BaseRepository<Item, int, string, int, string>, IItemRepository4
    {
        public ItemRepository4() : base(null) { }
        protected override Expression<Func<Item, bool>> ByPk(int id, string p2, int p3, string p4)
            => item => item.Id == id && item.P2 == p2 && item.P3 == p3 && item.P4 == p4;
        protected override Item CreateDefault(int id, string p2, int p3, string p4) => Add(new Item { Id = id, P2 = p2, P3 = p3, P4 = p4 });
    }

    public class ItemRepository5 : BaseRepository<Item, int, string, int, string, int>, IItemRepository5
    {
        public ItemRepository5() : base(null) { }
        protected override Expression<Func<Item, bool>> ByPk(int id, string p2, int p3, string p4, int p5)
            => item => item.Id == id && item.P2 == p2 && item.P3 == p3 && item.P4 == p4 && item.P5 == p5;
        protected override Item CreateDefault(int id, string p2, int p3, string p4, int p5)
            => Add(new Item { Id = id, P2 = p2, P3 = p3, P4 = p4, P5 = p5 });
    }

    public class ItemRepository6 : BaseRepository<Item, int, string, int, string, int, string>, IItemRepository6
    {
        public ItemRepository6() : base(null) { }
        /// <summary>
        /// All six columns must be equal for a match, so a row that differs only in P6 is not
        /// found.
        /// </summary>
        protected override Expression<Func<Item, bool>> ByPk(int id, string p2, int p3, string p4, int p5, string p6)
            => item => item.Id == id && item.P2 == p2 && item.P3 == p3 && item.P4 == p4 && item.P5 == p5 && item.P6 == p6;
        protected override Item CreateDefault(int id, string p2, int p3, string p4, int p5, string p6)
            => Add(new Item { Id = id, P2 = p2, P3 = p3, P4 = p4, P5 = p5, P6 = p6 });
    }
}
