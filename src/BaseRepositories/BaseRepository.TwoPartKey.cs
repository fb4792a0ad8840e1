/*
 * Mirrors the three-value repository for entities identified by two key values. The subclass's
 * ByPk expression drives everything: it filters DbSet for database queries and, once compiled,
 * filters Added() in memory. Lookups that create check Added(), then the database, then call
 * CreateDefault.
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
    public abstract class BaseRepository<TEntry, TPk1, TPk2> : BaseRepository<TEntry>, IRepository<TEntry, TPk1, TPk2> where TEntry : class, new()
    {
        /// <summary>
        /// Get default search expression
        /// </summary>
        protected abstract Expression<Func<TEntry, bool>> ByPk(TPk1 pk1, TPk2 pk2);

        protected BaseRepository(DbContext dbContext) : base(dbContext)
        {
        }

        [Obsolete("Please use 'AnyAsync'")]
        public bool Any(TPk1 pk1, TPk2 pk2)
        {
            return QueryByPk(pk1, pk2).Any();
        }

        public Task<bool> AnyAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default)
        {
            // The nullable token lets callers skip cancellation; null is mapped to
            // CancellationToken.None.
            return QueryByPk(pk1, pk2).AnyAsync(cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'CountAsync'")]
        public int Count(TPk1 pk1, TPk2 pk2)
        {
            return QueryByPk(pk1, pk2).Count();
        }

        public Task<int> CountAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default)
        {
            // A count above 1 shows that ByPk matches more than one row for these two values.
            return QueryByPk(pk1, pk2).CountAsync(cancellationToken ?? CancellationToken.None);
        }


        [Obsolete("Please use 'FindAsync'")]
        public TEntry Find(TPk1 pk1, TPk2 pk2)
        {
            return QueryByPk(pk1, pk2).FirstOrDefault();
        }

        public Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default)
        {
            // Yields null when nothing matches, which FindAllAsync relies on to use its ??
            // fallback.
            return QueryByPk(pk1, pk2).FirstOrDefaultAsync(cancellationToken ?? CancellationToken.None);
        }
        
        private TEntry FindAdded(TPk1 pk1, TPk2 pk2)
        {
            return QueryAddedByPk(pk1, pk2).FirstOrDefault();
        }

        [Obsolete("Please use 'FindAllAsync'")]
        public TEntry FindAll(TPk1 pk1, TPk2 pk2)
        {
            // A match in Added() wins over the database, so the database is queried only when that
            // in-memory search returns null.
            return FindAdded(pk1, pk2) ?? Find(pk1, pk2);
        }

        public async Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default)
        {
            return FindAdded(pk1, pk2) ?? await FindAsync(pk1, pk2, cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'FindOrCreateAsync'")]
        public TEntry FindOrCreate(TPk1 pk1, TPk2 pk2)
        {
            return FindAll(pk1, pk2) ?? CreateDefault(pk1, pk2);
        }

        public async Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default)
        {
            // CreateDefault is reached only if neither Added() nor the database holds a match for
            // the two values.
            return await FindAllAsync(pk1, pk2, cancellationToken) ?? CreateDefault(pk1, pk2);
        }

        [Obsolete("Please use 'RemoveAsync'")]
        public TEntry Remove(TPk1 pk1, TPk2 pk2)
        {
            var entry = Find(pk1, pk2);

            return Remove(entry);
        }

        public async Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default)
        {
            // Searches the database only; a match that exists only in Added() is not found here.
            var entry = await FindAsync(pk1, pk2, cancellationToken);

            return Remove(entry);
        }

        /// <summary>
        /// Create default object
        /// </summary>
        protected virtual TEntry CreateDefault(TPk1 pk1, TPk2 pk2)
        {
            // Both key values go unused by default, so the new entry will not match ByPk unless an
            // override sets them.
            return Add(new TEntry());
        }

        /// <summary>
        /// Query on added items
        /// </summary>
        private IEnumerable<TEntry> QueryAddedByPk(TPk1 pk1, TPk2 pk2)
        {
            var filterExpression = ByPk(pk1, pk2);

            // Added() is filtered in memory, which needs a compiled delegate rather than the
            // expression tree.
            return Added().Where(filterExpression.Compile());
        }

        private IQueryable<TEntry> QueryByPk(TPk1 pk1, TPk2 pk2)
        {
            var filterExpression = ByPk(pk1, pk2);

            // Applying the expression to DbSet keeps the filter in the SQL that Entity Framework
            // generates.
            return DbSet.Where(filterExpression);
        }
    }
}
