/*
 * Implements the repository operations for entities identified by a single key value. The derived
 * class's ByPk expression is applied to DbSet for database queries and, compiled, to the in-memory
 * Added() entries. FindAll and FindAllAsync look in memory first and query only on a miss, and
 * FindOrCreate falls back to CreateDefault when both miss. The synchronous members are marked
 * Obsolete in favour of the Async ones.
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
    public abstract class BaseRepository<TEntry, TPk> : BaseRepository<TEntry>, IRepository<TEntry, TPk>
        where TEntry: class, new()
    {
        /// <summary>
        /// Used both as a database query predicate and, after Compile, as an in-memory filter, so
        /// it must work in both roles.
        /// </summary>
        protected abstract Expression<Func<TEntry, Boolean>> ByPk(TPk pk);

        protected BaseRepository(DbContext dbContext) : base(dbContext)
        {
        }

        [Obsolete("Please use 'AnyAsync'")]
        public Boolean Any(TPk pk)
            => QueryByPk(pk).Any();

        /// <summary>
        /// Omitting the token, or passing null, runs the query with CancellationToken.None.
        /// </summary>
        public Task<Boolean> AnyAsync(TPk pk, CancellationToken? cancellationToken = default)
            => QueryByPk(pk).AnyAsync(cancellationToken ?? CancellationToken.None);

        [Obsolete("Please use 'CountAsync'")]
        public Int32 Count(TPk pk)
            => QueryByPk(pk).Count();

        public Task<Int32> CountAsync(TPk pk, CancellationToken? cancellationToken = default)
            => QueryByPk(pk).CountAsync(cancellationToken ?? CancellationToken.None);

        [Obsolete("Please use 'FindAsync'")]
        public TEntry Find(TPk pk)
            => QueryByPk(pk).FirstOrDefault();

        public Task<TEntry> FindAsync(TPk pk, CancellationToken? cancellationToken = default)
            => QueryByPk(pk).FirstOrDefaultAsync(cancellationToken ?? CancellationToken.None);
        
        private TEntry FindAdded(TPk pk)
            => QueryAddedByPk(pk).FirstOrDefault();

        [Obsolete("Please use 'FindAllAsync'")]
        public TEntry FindAll(TPk pk)
        {
            TEntry entry = FindAdded(pk);

            return entry ?? Find(pk);
        }

        /// <summary>
        /// An unsaved added entry with this key is returned before any database query; the query
        /// runs only when Added() has no match.
        /// </summary>
        public async Task<TEntry> FindAllAsync(TPk pk, CancellationToken? cancellationToken = default)
        {
            TEntry entry = FindAdded(pk);
            
            return entry ?? await FindAsync(pk, cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'FindOrCreateAsync'")]
        public TEntry FindOrCreate(TPk pk)
        {
            TEntry entry = FindAll(pk);

            return entry ?? CreateDefault(pk);
        }

        /// <summary>
        /// A null token is allowed here; FindAllAsync replaces it with CancellationToken.None.
        /// </summary>
        public async Task<TEntry> FindOrCreateAsync(TPk pk, CancellationToken? cancellationToken = default)
        {
            TEntry entry = await FindAllAsync(pk, cancellationToken);

            return entry ?? CreateDefault(pk);
        }

        [Obsolete("Please use 'RemoveAsync'")]
        public TEntry Remove(TPk pk)
        {
            TEntry entry = Find(pk);

            // The base. prefix sends the call to the inherited single-entity Remove rather than
            // this class's one-argument Remove(TPk).
            return base.Remove(entry);
        }
        
        /// <summary>
        /// Searches the database only, and the result, including null on no match, is handed to the
        /// inherited Remove.
        /// </summary>
        public async Task<TEntry> RemoveAsync(TPk pk, CancellationToken? cancellationToken = default)
        {
            TEntry entry = await FindAsync(pk, cancellationToken);

            return base.Remove(entry);
        }

        /// <summary>
        /// The key value is not used here: a new TEntry is passed to Add and Add's result is
        /// returned, so overrides are where the key would be set.
        /// </summary>
        protected virtual TEntry CreateDefault(TPk pk)
            => Add(new TEntry());

        /// <summary>
        /// Compile makes Where run over Added() in memory instead of building a query; it
        /// recompiles on every call.
        /// </summary>
        private IEnumerable<TEntry> QueryAddedByPk(TPk pk)
            => Added().Where(ByPk(pk).Compile());

        private IQueryable<TEntry> QueryByPk(TPk pk) 
            => DbSet.Where(ByPk(pk));
    }
}
