using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Sellerix.DAL.Repositories.Helpers;

namespace Sellerix.DAL.Repositories.DbHelper
{
    /// <summary>
    /// Base interface for db context
    /// </summary>
    public interface IEFDbContext
    {
        /// <summary>
        /// Get command interceptor
        /// </summary>
        ICommandInterceptor GetCommandInterceptor { get; }

        /// <summary>
        /// Get added items
        /// </summary>
        IEnumerable<DbEntityEntry<TEntity>> Added<TEntity>() where TEntity : class;

        /// <summary>
        /// Get set for entity
        /// </summary>
        /// <typeparam name="TEntity">Entity type</typeparam>
        /// <returns>Returns set of entities</returns>
        DbSet<TEntity> Set<TEntity>() where TEntity : class;

        /// <summary>
        /// Change entry state
        /// </summary>
        void ChangeState<TEntry>(TEntry entry, EntityState state) where TEntry : class;
    }
}
