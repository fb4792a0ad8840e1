using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace Sellerix.DAL.Repositories.DbHelper
    {
    /// <summary>
    /// Contract that repositories depend on instead of a concrete context, so a test double can
    /// take its place.
    /// </summary>
    public interface IBaseDbContext : IReadOnlyBaseDbContext
        {
        #region operation

        /// <summary>
        /// Get added entries
        /// </summary>
        /// <typeparam name="TEntity">Type</typeparam>
        /// <returns>Entities added</returns>
        IEnumerable<DbEntityEntry<TEntity>> Added<TEntity>()
            where TEntity : class;

        #endregion

        #region entry

        /// <summary>
        /// Gives the tracked set for TEntity. Entities added through it stay pending until
        /// SaveChanges.
        /// </summary>
        DbSet<TEntity> Set<TEntity>() where TEntity : class;

        #endregion

        #region sql

        /// <summary>
        /// Execute sql
        /// </summary>
        /// <param name="sql">SQL request</param>
        /// <returns>Number of row affected</returns>
        int ExecuteSql(string sql);

        /// <summary>
        /// Execute sql
        /// </summary>
        /// <param name="sql">SQL request</param>
        /// <param name="parameters">parameters</param>
        /// <returns>Number of row affected</returns>
        int ExecuteSql(string sql, params object[] parameters);

        /// <summary>
        /// Execute sql
        /// </summary>
        /// <param name="sql">SQL request</param>
        /// <param name="dictionary">dictionary of parameters</param>
        /// <returns>Number of row affected</returns>
        int ExecuteSql(string sql, Dictionary<string, object> dictionary);

        /// <summary>
        /// Commits the pending changes, including those listed by Added, and returns how many state
        /// entries were written. It belongs to no sql overload, so rows changed by ExecuteSql are
        /// not counted here.
        /// </summary>
        int SaveChanges();

        #endregion
        }
    }
