/*
 * Gives repositories whose entities have a four-part key the same operations as the other key
 * arities: existence checks, counts, lookups, find-or-create and removal by key. Each operation
 * feeds the derived class's ByPk expression either to DbSet, which produces a database query, or,
 * once compiled, to the in-memory Added() entries. FindAll and FindAllAsync prefer an in-memory
 * match and only then query, and FindOrCreate adds CreateDefault as the last resort. Synchronous
 * members are marked Obsolete and point to their Async forms.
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
    public abstract class BaseRepository<TEntry, TPk1, TPk2, TPk3, TPk4> : BaseRepository<TEntry>, IRepository<TEntry, TPk1, TPk2, TPk3, TPk4>
        where TEntry: class, new()
    {
        /// <summary>
        /// The expression has to be translatable by the query provider for QueryByPk and also
        /// runnable as compiled code for QueryAddedByPk.
        /// </summary>
        protected abstract Expression<Func<TEntry, Boolean>> ByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4);

        protected BaseRepository(DbContext dbContext) : base(dbContext)
        {
        }

        [Obsolete("Please use 'AnyAsync'")]
        public Boolean Any(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
            => QueryByPk(pk1, pk2, pk3, pk4).Any();

        /// <summary>
        /// A null cancellation token becomes CancellationToken.None before the query starts.
        /// </summary>
        public Task<Boolean> AnyAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4).AnyAsync(cancellationToken ?? CancellationToken.None);

        [Obsolete("Please use 'CountAsync'")]
        public Int32 Count(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
            => QueryByPk(pk1, pk2, pk3, pk4).Count();

        public Task<Int32> CountAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4).CountAsync(cancellationToken ?? CancellationToken.None);

        [Obsolete("Please use 'FindAsync'")]
        public TEntry Find(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
            => QueryByPk(pk1, pk2, pk3, pk4).FirstOrDefault();

        /// <summary>
        /// Yields the first matching database row or null; entries added but not yet saved are not
        /// visible to this query.
        /// </summary>
        public Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4).FirstOrDefaultAsync(cancellationToken ?? CancellationToken.None);
        
        private TEntry FindAdded(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
            => QueryAddedByPk(pk1, pk2, pk3, pk4).FirstOrDefault();

        [Obsolete("Please use 'FindAllAsync'")]
        public TEntry FindAll(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
        {
            TEntry entry = FindAdded(pk1, pk2, pk3, pk4);

            return entry ?? Find(pk1, pk2, pk3, pk4);
        }

        /// <summary>
        /// The in-memory check is synchronous and comes first, so a pending added entry with these
        /// keys wins and the database is queried only when none matches.
        /// </summary>
        public async Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default)
        {
            TEntry entry = FindAdded(pk1, pk2, pk3, pk4);
            
            return entry ?? await FindAsync(pk1, pk2, pk3, pk4, cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'FindOrCreateAsync'")]
        public TEntry FindOrCreate(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
        {
            TEntry entry = FindAll(pk1, pk2, pk3, pk4);

            return entry ?? CreateDefault(pk1, pk2, pk3, pk4);
        }

        /// <summary>
        /// The nullable token is passed on unchanged; FindAllAsync substitutes
        /// CancellationToken.None.
        /// </summary>
        public async Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default)
        {
            TEntry entry = await FindAllAsync(pk1, pk2, pk3, pk4, cancellationToken);

            return entry ?? CreateDefault(pk1, pk2, pk3, pk4);
        }

        [Obsolete("Please use 'RemoveAsync'")]
        public TEntry Remove(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
        {
            TEntry entry = Find(pk1, pk2, pk3, pk4);

            return Remove(entry);
        }
        
        /// <summary>
        /// The lookup goes to the database only, and its result, null included, goes to the
        /// inherited Remove for a single entity.
        /// </summary>
        public async Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default)
        {
            TEntry entry = await FindAsync(pk1, pk2, pk3, pk4, cancellationToken);

            return Remove(entry);
        }

        /// <summary>
        /// Ignores the key values in this base form: a fresh TEntry goes through Add and Add's
        /// result is returned, so overrides set the key properties.
        /// </summary>
        protected virtual TEntry CreateDefault(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
            => Add(new TEntry());

        /// <summary>
        /// The compiled delegate makes Where run over Added() in memory; the expression is compiled
        /// anew on each call.
        /// </summary>
        private IEnumerable<TEntry> QueryAddedByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4)
            => Added().Where(ByPk(pk1, pk2, pk3, pk4).Compile());

        private IQueryable<TEntry> QueryByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4) 
            => DbSet.Where(ByPk(pk1, pk2, pk3, pk4));
    }
}
