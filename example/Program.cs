// Stores the names given on the command line, once each, in example.db in the working folder.
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.Linq;
using System.Linq.Expressions;
using Sellerix.DAL.IRepositories;
using Sellerix.DAL.Repositories;
using Sellerix.DAL.Repositories.BaseRepositories;
using Sellerix.DAL.Repositories.DbHelper;

using var library = new FruitLibrary();
// SetDatabaseInitializer<FruitContext>(null) keeps EF from creating the schema, so the table is
// made here; IF NOT EXISTS lets later runs reuse it.
library.Context.ExecuteSql("CREATE TABLE IF NOT EXISTS Fruits (Name TEXT PRIMARY KEY)");

var fruits = library.Get<IFruitRepository>();
// FindOrCreateAsync hands back the pending record when a name repeats before saving, so "apple
// apple" adds one Fruit.
foreach (var name in args)
    await fruits.FindOrCreateAsync(name);

// Nothing reaches example.db until this save; the printed number counts entries written, e.g. 2
// for args "apple pear apple" on an empty table.
Console.WriteLine($"Saved: {await library.SaveChangesAsync()}");
Console.WriteLine($"Stored: {string.Join(", ", fruits.OrderBy(fruit => fruit.Name).Select(fruit => fruit.Name))}");
// With no Table mapping, EF's pluralizing convention names the table Fruits, matching the one
// created above.
Console.WriteLine($"Table: {library.GetTableName<Fruit>()}");
// Only commands sent by this library's context are counted; past 50 the level becomes Warning
// instead of Info.
var diagnostic = library.Context.GetCommandInterceptor.GetQueryCountDiagnosticString(out var logLevel);
Console.WriteLine($"{logLevel}: {diagnostic}");

public class Fruit
{
    /// <summary>
    /// EF finds no key by convention on a property called Name, so without [Key] building the model
    /// fails.
    /// </summary>
    [Key]
    public string Name { get; set; }
}

public interface IFruitRepository : IRepository<Fruit, string> { }

public class FruitRepository : BaseRepository<Fruit, string>, IFruitRepository
{
    public FruitRepository() : base(null) { }

    protected override Expression<Func<Fruit, bool>> ByPk(string name) => fruit => fruit.Name == name;

    protected override Fruit CreateDefault(string name) => Add(new Fruit { Name = name });
}

public class FruitContext : BaseEntityContext
{
    public DbSet<Fruit> Fruits { get; set; }
}

public class FruitLibrary : RepositoryLibrary
{
    public FruitLibrary() : base(new FruitContext()) { }
}

/// <summary>
/// Wires the SQLite provider and points every context at example.db.
/// </summary>
public class SqliteConfiguration : DbConfiguration, IDbConnectionFactory
{
    public SqliteConfiguration()
    {
        SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
        SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
        SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        SetDefaultConnectionFactory(this);
        SetDatabaseInitializer<FruitContext>(null);
    }

    public DbConnection CreateConnection(string nameOrConnectionString)
        => new SQLiteConnection("Data Source=example.db");
}
