/*
 * Extends DbContext with the helpers the repositories reach through its interfaces: pending Added
 * entries, forced entry states, raw SQL with positional or named parameters, and the mapped table
 * name. Each instance registers its own CommandInterceptor process-wide in the constructor and
 * unregisters it in Dispose, so a context that is never disposed stays referenced from the global
 * interceptor list.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;
using Sellerix.DAL.Repositories.Helpers;

namespace Sellerix.DAL.Repositories.DbHelper
{
    /// <summary>
    /// Entity Framework context that the repositories share; a caller derives from it and declares
    /// its DbSets.
    /// </summary>
    public class BaseEntityContext : DbContext, IBaseDbContext, IEFDbContext
    {
        private readonly CommandInterceptor _commandInterceptor;

        public BaseEntityContext()
        {
            _commandInterceptor = new CommandInterceptor(this);
            DbInterception.Add(_commandInterceptor);
        }

        public ICommandInterceptor GetCommandInterceptor => _commandInterceptor;

        public IEnumerable<DbEntityEntry<TEntity>> Added<TEntity>() where TEntity : class
            => ChangeTracker.Entries<TEntity>().Where(entry => entry.State == EntityState.Added);

        public void ChangeState<TEntry>(TEntry entry, EntityState state) where TEntry : class
            => Entry(entry).State = state;

        public int ExecuteSql(string sql)
            => Database.ExecuteSqlCommand(sql);

        public int ExecuteSql(string sql, params object[] parameters)
            => Database.ExecuteSqlCommand(sql, parameters);

        public int ExecuteSql(string sql, Dictionary<string, object> dictionary)
        {
            // The factory comes from the context's own connection, so each parameter has the
            // provider's own parameter type.
            var factory = DbProviderFactories.GetFactory(Database.Connection);
            var parameters = dictionary.Select(pair =>
            {
                var parameter = factory.CreateParameter();
                // Keys go in as given: the tests pass "from" for @from, and the provider matches
                // it.
                parameter.ParameterName = pair.Key;
                parameter.Value = pair.Value;
                return (object)parameter;
            });
            return Database.ExecuteSqlCommand(sql, parameters.ToArray());
        }

        public string GetTableName<TEntity>() where TEntity : class
        {
            var objectContext = ((IObjectContextAdapter)this).ObjectContext;
            var entitySet = objectContext.CreateObjectSet<TEntity>().EntitySet;
            // Takes the first type mapping and its first fragment, so for an entity split over
            // several tables only one table is given.
            var table = objectContext.MetadataWorkspace.GetItems<EntityContainerMapping>(DataSpace.CSSpace).Single()
                .EntitySetMappings.Single(mapping => mapping.EntitySet == entitySet)
                .EntityTypeMappings.First().Fragments.First().StoreEntitySet;
            // The Table property carries the store name, such as fruit_rows in the tests; the
            // set's Name is the fallback when it is null.
            return (string)table.MetadataProperties["Table"].Value ?? table.Name;
        }

        protected override void Dispose(bool disposing)
        {
            DbInterception.Remove(_commandInterceptor);
            base.Dispose(disposing);
        }
    }
}
