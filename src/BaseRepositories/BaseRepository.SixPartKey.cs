/*
 * Supplies key-based operations for repositories whose entities are identified by six key values:
 * existence checks, counts, lookups, find-or-create and removal. A derived class builds the ByPk
 * predicate from the six values. QueryByPk sends it to DbSet as a database query, and
 * QueryAddedByPk compiles it to filter the in-memory Added() entries. FindAll and FindAllAsync try
 * the in-memory entries first and query only when none match, while FindOrCreate then falls back
 * to CreateDefault. Synchronous members are marked Obsolete in favour of their Async versions.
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
    public abstract class BaseRepository<TEntry, TPk1, TPk2, TPk3, TPk4, TPk5, TPk6> : BaseRepository<TEntry>, IRepository<TEntry, TPk1, TPk2, TPk3, TPk4, TPk5, TPk6>
        where TEntry: class, new()
    {
        /// <summary>
        /// The same expression goes to the query provider through QueryByPk and is compiled for
        /// in-memory use in QueryAddedByPk, so it must be valid for both.
        /// </summary>
        protected abstract Expression<Func<TEntry, Boolean>> ByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6);

        protected BaseRepository(DbContext dbContext) : base(dbContext)
        {
        }

        [Obsolete("Please use 'AnyAsync'")]
        public Boolean Any(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5, pk6).Any();

        /// <summary>
        /// A null token is swapped for CancellationToken.None, so the parameter may be left out.
        /// </summary>
        public Task<Boolean> AnyAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5, pk6).AnyAsync(cancellationToken ?? CancellationToken.None);

        [Obsolete("Please use 'CountAsync'")]
        public Int32 Count(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5, pk6).Count();

        public Task<Int32> CountAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5, pk6).CountAsync(cancellationToken ?? CancellationToken.None);

        [Obsolete("Please use 'FindAsync'")]
        public TEntry Find(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5, pk6).FirstOrDefault();

        /// <summary>
        /// Queries the database through DbSet and returns the first match or null; unsaved added
        /// entries are not visible here.
        /// </summary>
        public Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default)
            => QueryByPk(pk1, pk2, pk3, pk4, pk5, pk6).FirstOrDefaultAsync(cancellationToken ?? CancellationToken.None);
        
        private TEntry FindAdded(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
            => QueryAddedByPk(pk1, pk2, pk3, pk4, pk5, pk6).FirstOrDefault();

        [Obsolete("Please use 'FindAllAsync'")]
        public TEntry FindAll(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
        {
            TEntry entry = FindAdded(pk1, pk2, pk3, pk4, pk5, pk6);

            return entry ?? Find(pk1, pk2, pk3, pk4, pk5, pk6);
        }

        /// <summary>
        /// Added() is checked synchronously before the await, so a matching pending entry is
        /// returned without querying, and FindAsync runs only when nothing in memory matches.
        /// </summary>
        public async Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default)
        {
            TEntry entry = FindAdded(pk1, pk2, pk3, pk4, pk5, pk6);
            
            return entry ?? await FindAsync(pk1, pk2, pk3, pk4, pk5, pk6, cancellationToken ?? CancellationToken.None);
        }

        [Obsolete("Please use 'FindOrCreateAsync'")]
        public TEntry FindOrCreate(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
        {
            TEntry entry = FindAll(pk1, pk2, pk3, pk4, pk5, pk6);

            return entry ?? CreateDefault(pk1, pk2, pk3, pk4, pk5, pk6);
        }

        /// <summary>
        /// The nullable token passes through; FindAllAsync turns null into CancellationToken.None.
        /// </summary>
        public async Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default)
        {
            TEntry entry = await FindAllAsync(pk1, pk2, pk3, pk4, pk5, pk6, cancellationToken);

            return entry ?? CreateDefault(pk1, pk2, pk3, pk4, pk5, pk6);
        }

        [Obsolete("Please use 'RemoveAsync'")]
        public TEntry Remove(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
        {
            TEntry entry = Find(pk1, pk2, pk3, pk4, pk5, pk6);

            return Remove(entry);
        }
        
        /// <summary>
        /// The lookup reaches only the database, so an entry present only in Added() is not found;
        /// FindAsync's result, null included, goes to the inherited single-entity Remove.
        /// </summary>
        public async Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default)
        {
            TEntry entry = await FindAsync(pk1, pk2, pk3, pk4, pk5, pk6, cancellationToken);

            return Remove(entry);
        }

        /// <summary>
        /// In this base form the six key values go unused: a new TEntry is passed to Add and Add's
        /// result is returned, so overrides are where the key properties get assigned.
        /// </summary>
        protected virtual TEntry CreateDefault(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
            => Add(new TEntry());

        /// <summary>
        /// Compile produces a delegate, so Where filters Added() in memory rather than building a
        /// query; the compile is repeated on every call.
        /// </summary>
        private IEnumerable<TEntry> QueryAddedByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6)
            => Added().Where(ByPk(pk1, pk2, pk3, pk4, pk5, pk6).Compile());

        /// <summary>
        /// The uncompiled expression keeps this IQueryable, so Any, Count and FirstOrDefault run in
        /// the database.
        /// </summary>
        private IQueryable<TEntry> QueryByPk(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6) 
            => DbSet.Where(ByPk(pk1, pk2, pk3, pk4, pk5, pk6));
    }
}
