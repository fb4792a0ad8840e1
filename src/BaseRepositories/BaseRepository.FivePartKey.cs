/*
 * Provides key-based lookup, counting, find-or-create and removal for repositories whose entities
 * are identified by five key values. A derived class supplies ByPk, a predicate expression built
 * from the five values. QueryByPk applies it to DbSet as a database query, while QueryAddedByPk
 * compiles it and filters the in-memory entries returned by Added(). FindAll and FindAllAsync
 * check those in-memory entries before querying the database, and FindOrCreate builds on them,
 * falling back to CreateDefault. Each synchronous member is marked Obsolete in favour of its Async
 * counterpart.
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
    public abstract class BaseRepository<TEntry, TPk1, TPk2, TPk3, TPk4, TPk5> : BaseRepository<TEntry>, IRepository<TEntry, TPk1, TPk2, TPk3, TPk4, TPk5>
        where TEntry: class, new()
    {
        /// <summary>
        /// The result is used twice: QueryByPk hands it to the query provider, so it must be
        /// translatable there, and QueryAddedByPk compiles it to run in memory.
        /// </summary>
        protected abstract Expression<Func<TEntry, Boolean>> ByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5);

        protected BaseRepository(DbContext dbContext) : base(dbContext)
        {
        }

        [Obsolete("Please use 'AnyAsync'")]
        public Boolean Any(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5).Any();

        /// <summary>
        /// A null token is replaced with CancellationToken.None, so callers may omit it.
        /// </summary>
        public Task<Boolean> AnyAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5).AnyAsync(cancellationToken ?? CancellationToken.None);

        [Obsolete("Please use 'CountAsync'")]
        public Int32 Count(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5).Count();

        public Task<Int32> CountAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5).CountAsync(cancellationToken ?? CancellationToken.None);

        [Obsolete("Please use 'FindAsync'")]
        public TEntry Find(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5).FirstOrDefault();

        /// <summary>
        /// Only the DbSet query runs here, so an entry that has been added to the context but not
        /// saved is not returned, unlike FindAllAsync.
        /// </summary>
        public Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5).FirstOrDefaultAsync(cancellationToken ?? CancellationToken.None);
        
        private TEntry FindAdded(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
            => QueryAddedByPk(pk1, pk2, pk3, pk4, pk5).FirstOrDefault();

        [Obsolete("Please use 'FindAllAsync'")]
        public TEntry FindAll(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
        {
            TEntry entry = FindAdded(pk1, pk2, pk3, pk4, pk5);

            return entry ?? Find(pk1, pk2, pk3, pk4, pk5);
        }

        /// <summary>
        /// Added() is searched synchronously before any await, so a matching unsaved entry is
        /// returned without a database round trip; the query runs only when no in-memory entry
        /// matches.
        /// </summary>
        public async Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default)
        {
            TEntry entry = FindAdded(pk1, pk2, pk3, pk4, pk5);
            
            return entry ?? await FindAsync(pk1, pk2, pk3, pk4, pk5, cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'FindOrCreateAsync'")]
        public TEntry FindOrCreate(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
        {
            TEntry entry = FindAll(pk1, pk2, pk3, pk4, pk5);

            return entry ?? CreateDefault(pk1, pk2, pk3, pk4, pk5);
        }

        /// <summary>
        /// The token may still be null here; FindAllAsync substitutes CancellationToken.None.
        /// </summary>
        public async Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default)
        {
            TEntry entry = await FindAllAsync(pk1, pk2, pk3, pk4, pk5, cancellationToken);

            return entry ?? CreateDefault(pk1, pk2, pk3, pk4, pk5);
        }

        [Obsolete("Please use 'RemoveAsync'")]
        public TEntry Remove(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
        {
            TEntry entry = Find(pk1, pk2, pk3, pk4, pk5);

            return Remove(entry);
        }
        
        /// <summary>
        /// Only the database is searched, so an entry present only in Added() is not found by key;
        /// whatever FindAsync returns, including null when no row matches, goes to the inherited
        /// single-entity Remove.
        /// </summary>
        public async Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default)
        {
            TEntry entry = await FindAsync(pk1, pk2, pk3, pk4, pk5, cancellationToken);

            return Remove(entry);
        }

        /// <summary>
        /// The base version does not use the key values: it passes a new TEntry to Add and returns
        /// Add's result, so an override is where key properties would be filled in.
        /// </summary>
        protected virtual TEntry CreateDefault(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
            => Add(new TEntry());

        /// <summary>
        /// Compile turns the expression into a delegate, which makes Where filter Added() in memory
        /// rather than build a query; the compile happens again on every call.
        /// </summary>
        private IEnumerable<TEntry> QueryAddedByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5)
            => Added().Where(ByPk(pk1, pk2, pk3, pk4, pk5).Compile());

        private IQueryable<TEntry> QueryByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5) 
            => DbSet.Where(ByPk(pk1, pk2, pk3, pk4, pk5));
    }
}
