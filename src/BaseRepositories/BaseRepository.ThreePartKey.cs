/*
 * Gives key-based lookup, counting, removal and find-or-create for entities identified by three
 * key values. Every operation starts from the subclass's ByPk expression. Database operations
 * apply it as a LINQ-to-Entities filter on DbSet, while FindAdded compiles it and scans Added() in
 * memory. FindAll checks Added() before the database, and FindOrCreate falls back to CreateDefault
 * only when both return null. Each obsolete synchronous method has an async twin built on the same
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sellerix.DAL.IRepositories;

namespace Sellerix.DAL.Repositories.BaseRepositories
{
    public abstract class BaseRepository<TEntry, TPk1, TPk2, TPk3> : BaseRepository<TEntry>, IRepository<TEntry, TPk1, TPk2, TPk3> where TEntry : class, new()
    {
        /// <summary>
        /// Get default search expression
        /// </summary>
        protected abstract Expression<Func<TEntry, bool>> ByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3);

        protected BaseRepository(DbContext dbContext) : base(dbContext)
        {
        }

        [Obsolete("Please use 'AnyAsync'")]
        public bool Any(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            return QueryByPk(pk1, pk2, pk3).Any();
        }

        public Task<bool> AnyAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default)
        {
            // A null token becomes CancellationToken.None, so callers may omit it; every async
            // method here follows this pattern.
            return QueryByPk(pk1, pk2, pk3).AnyAsync(cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'CountAsync'")]
        public int Count(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            return QueryByPk(pk1, pk2, pk3).Count();
        }

        public Task<int> CountAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default)
        {
            // Counts every row matching ByPk, so a result above 1 means the expression does not
            // single out one row.
            return QueryByPk(pk1, pk2, pk3).CountAsync(cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'FindAsync'")]
        public TEntry Find(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            // Returns null when no row matches; with several matches, no ordering is applied, so
            // which one comes first is not fixed.
            return QueryByPk(pk1, pk2, pk3).FirstOrDefault();
        }

        public Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default)
        {
            return QueryByPk(pk1, pk2, pk3).FirstOrDefaultAsync(cancellationToken ?? CancellationToken.None);
        }

        private TEntry FindAdded(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            return QueryAddedByPk(pk1, pk2, pk3).FirstOrDefault();
        }

        [Obsolete("Please use 'FindAllAsync'")]
        public TEntry FindAll(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            // Added() is searched first, so a match there is returned without running a database
            // query.
            return FindAdded(pk1, pk2, pk3) ?? Find(pk1, pk2, pk3);
        }

        public async Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default)
        {
            return FindAdded(pk1, pk2, pk3) ?? await FindAsync(pk1, pk2, pk3, cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'FindOrCreateAsync'")]

        public TEntry FindOrCreate(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            return FindAll(pk1, pk2, pk3) ?? CreateDefault(pk1, pk2, pk3);
        }

        public async Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default)
        {
            // FindAllAsync already maps a null token to None, so the nullable value is passed
            // through unchanged.
            return await FindAllAsync(pk1, pk2, pk3, cancellationToken) ?? CreateDefault(pk1, pk2, pk3);
        }

        [Obsolete("Please use 'RemoveAsync'")]

        public TEntry Remove(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            var entry = Find(pk1, pk2, pk3);

            return Remove(entry);
        }

        public async Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default)
        {
            // Only the database is searched here, not Added().
            var entry = await FindAsync(pk1, pk2, pk3, cancellationToken);

            return Remove(entry);
        }

        /// <summary>
        /// Create default object
        /// </summary>
        protected virtual TEntry CreateDefault(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            // The key values are not copied onto the new object; an override must set them if
            // later ByPk lookups should find it.
            return Add(new TEntry());
        }

        /// <summary>
        /// Query on added items
        /// </summary>
        private IEnumerable<TEntry> QueryAddedByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            var filterExpression = ByPk(pk1, pk2, pk3);

            // Compile turns the expression into a delegate that runs in memory over Added(); it is
            // recompiled on each call.
            return Added().Where(filterExpression.Compile());
        }

        private IQueryable<TEntry> QueryByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3)
        {
            var filterExpression = ByPk(pk1, pk2, pk3);

            // Keeping the filter as an expression lets Entity Framework translate it into the
            // database query.
            return DbSet.Where(filterExpression);
        }
    }
}
