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
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetDefaultConnectionFactory(this);
            SetDatabaseInitializer<TestContext>(null);
        }

        public DbConnection CreateConnection(string nameOrConnectionString)
            => new SQLiteConnection($"Data Source={Path.GetTempFileName()}");
    }

    [Table("fruit_rows")]
    public class Fruit
    {
        [Key]
        public string Name { get; set; }
    }

    public class TestContext : BaseEntityContext
    {
        public DbSet<Fruit> Fruits { get; set; }

        public TestContext()
        {
            ExecuteSql("CREATE TABLE fruit_rows (Name TEXT PRIMARY KEY)");
        }
    }

    public class Library : RepositoryLibrary
    {
        public Library() : base(new TestContext()) { }
    }

    public interface IFruitRepository : IRepository<Fruit, string> { }

    public class FruitRepository : BaseRepository<Fruit, string>, IFruitRepository
    {
        public FruitRepository() : base(null) { }

        protected override Expression<Func<Fruit, bool>> ByPk(string pk) => fruit => fruit.Name == pk;
    }
}
