/*
 * Declares keyed lookups for a repository over one entity in six arities, one to six key parts,
 * each extending only IRepository<TEntry>, so adds, removes and LINQ come along but a four-part
 * repository offers no three-part lookups. Every operation appears twice: a synchronous form
 * marked Obsolete, which raises a compiler warning naming its replacement, and a Task-returning
 * form with an optional nullable CancellationToken after the key parts. Key parts are given in
 * declared order, TPk1 first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sellerix.DAL.IRepositories
{
    /// <summary>
    /// Repository whose records are keyed by one part.
    /// </summary>
    public interface IRepository<TEntry, TPk> : IRepository<TEntry>
    {
        /// <summary>
        /// Any sees saved rows only: in RepositoryTests a pear that was added but not saved gives
        /// false.
        /// </summary>
        [Obsolete("Please use 'AnyAsync'")]
        Boolean Any(TPk pk);

        /// <summary>
        /// Leaving the token out passes null, the default of a nullable struct, not
        /// CancellationToken.None.
        /// </summary>
        Task<Boolean> AnyAsync(TPk pk, CancellationToken? cancellationToken = default);

        /// <summary>
        /// Counts saved rows for the key; the tests expect 1 after one save and 0 for a key that is
        /// only pending.
        /// </summary>
        [Obsolete("Please use 'CountAsync'")]
        Int32 Count(TPk pk);

        Task<Int32> CountAsync(TPk pk, CancellationToken? cancellationToken = default);

        /// <summary>
        /// Find also ignores pending records: for a key that is both pending and saved it returns
        /// the saved row's instance, and null when the key is only pending.
        /// </summary>
        [Obsolete("Please use 'FindAsync'")]
        TEntry Find(TPk pk);

        /// <summary>
        /// After a save, KeyedByOnePart checks that FindAsync returns the very instance
        /// FindOrCreate produced.
        /// </summary>
        Task<TEntry> FindAsync(TPk pk, CancellationToken? cancellationToken = default);

        /// <summary>
        /// Returns one record and prefers a pending one: with apple both pending and saved it gives
        /// the pending instance, and with fig saved only it falls back to the saved row.
        /// </summary>
        [Obsolete("Please use 'FindAllAsync'")]
        TEntry FindAll(TPk pk);

        Task<TEntry> FindAllAsync(TPk pk, CancellationToken? cancellationToken = default);

        /// <summary>
        /// Two calls for one key before saving return the same pending instance, so the next save
        /// writes one row.
        /// </summary>
        [Obsolete("Please use 'FindOrCreateAsync'")]
        TEntry FindOrCreate(TPk pk);

        Task<TEntry> FindOrCreateAsync(TPk pk, CancellationToken? cancellationToken = default);

        /// <summary>
        /// Returns the removed record, the same instance Find gave; the row leaves the table once
        /// the library saves.
        /// </summary>
        [Obsolete("Please use 'RemoveAsync'")]
        TEntry Remove(TPk pk);

        /// <summary>
        /// A key with no record makes RemoveAsync return null.
        /// </summary>
        Task<TEntry> RemoveAsync(TPk pk, CancellationToken? cancellationToken = default);
    }

    /// <summary>
    /// Repository whose records are keyed by two parts.
    /// </summary>
    public interface IRepository<TEntry, TPk1, TPk2> : IRepository<TEntry>
    {
        /// <summary>
        /// With one type parameter per part, a call such as Any(1, "b") is checked against TPk1 and
        /// TPk2; parts of one shared type could still be swapped without an error.
        /// </summary>
        [Obsolete("Please use 'AnyAsync'")]
        Boolean Any(TPk1 pk1, TPk2 pk2);

        Task<Boolean> AnyAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'CountAsync'")]
        Int32 Count(TPk1 pk1, TPk2 pk2);

        Task<Int32> CountAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAsync'")]
        TEntry Find(TPk1 pk1, TPk2 pk2);

        /// <summary>
        /// The token follows every key part, so a caller passes it last or by name: FindAsync(1,
        /// "b", cancellationToken: token).
        /// </summary>
        Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAllAsync'")]
        TEntry FindAll(TPk1 pk1, TPk2 pk2);

        /// <summary>
        /// Like the one-part form, FindAll gives a single TEntry, not a collection.
        /// </summary>
        Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindOrCreateAsync'")]
        TEntry FindOrCreate(TPk1 pk1, TPk2 pk2);

        Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'RemoveAsync'")]
        TEntry Remove(TPk1 pk1, TPk2 pk2);

        Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, CancellationToken? cancellationToken = default);
    }

    /// <summary>
    /// Repository whose records are keyed by three parts.
    /// </summary>
    public interface IRepository<TEntry, TPk1, TPk2, TPk3> : IRepository<TEntry>
    {
        /// <summary>
        /// Obsolete here has no error flag, so existing callers of the synchronous forms still
        /// build, each with a warning.
        /// </summary>
        [Obsolete("Please use 'AnyAsync'")]
        Boolean Any(TPk1 pk1, TPk2 pk2, TPk3 pk3);

        Task<Boolean> AnyAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'CountAsync'")]
        Int32 Count(TPk1 pk1, TPk2 pk2, TPk3 pk3);

        Task<Int32> CountAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAsync'")]
        TEntry Find(TPk1 pk1, TPk2 pk2, TPk3 pk3);

        Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAllAsync'")]
        TEntry FindAll(TPk1 pk1, TPk2 pk2, TPk3 pk3);

        Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindOrCreateAsync'")]
        TEntry FindOrCreate(TPk1 pk1, TPk2 pk2, TPk3 pk3);

        Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'RemoveAsync'")]
        TEntry Remove(TPk1 pk1, TPk2 pk2, TPk3 pk3);

        Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, CancellationToken? cancellationToken = default);
    }

    /// <summary>
    /// Repository whose records are keyed by four parts.
    /// </summary>
    public interface IRepository<TEntry, TPk1, TPk2, TPk3, TPk4> : IRepository<TEntry>
    {
        /// <summary>
        /// The four-part interface does not extend the three-part one, so code written against
        /// three parts cannot be handed a four-part repository.
        /// </summary>
        [Obsolete("Please use 'AnyAsync'")]
        Boolean Any(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4);

        Task<Boolean> AnyAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'CountAsync'")]
        Int32 Count(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4);

        Task<Int32> CountAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAsync'")]
        TEntry Find(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4);

        Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAllAsync'")]
        TEntry FindAll(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4);

        Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindOrCreateAsync'")]
        TEntry FindOrCreate(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4);

        Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'RemoveAsync'")]
        TEntry Remove(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4);

        Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, CancellationToken? cancellationToken = default);
    }

    /// <summary>
    /// Repository whose records are keyed by five parts.
    /// </summary>
    public interface IRepository<TEntry, TPk1, TPk2, TPk3, TPk4, TPk5> : IRepository<TEntry>
    {
        /// <summary>
        /// Nothing here ties TPk1 to TPk5 to properties of TEntry; the types come from the
        /// interface that extends this one.
        /// </summary>
        [Obsolete("Please use 'AnyAsync'")]
        Boolean Any(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5);

        Task<Boolean> AnyAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'CountAsync'")]
        Int32 Count(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5);

        Task<Int32> CountAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAsync'")]
        TEntry Find(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5);

        Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAllAsync'")]
        TEntry FindAll(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5);

        Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindOrCreateAsync'")]
        TEntry FindOrCreate(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5);

        Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'RemoveAsync'")]
        TEntry Remove(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5);

        Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, CancellationToken? cancellationToken = default);
    }

    /// <summary>
    /// Repository whose records are keyed by six parts.
    /// </summary>
    public interface IRepository<TEntry, TPk1, TPk2, TPk3, TPk4, TPk5, TPk6> : IRepository<TEntry>
    {
        /// <summary>
        /// Six parts is the widest key declared, so an entity with more key columns cannot use
        /// these lookups.
        /// </summary>
        [Obsolete("Please use 'AnyAsync'")]
        Boolean Any(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6);

        Task<Boolean> AnyAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'CountAsync'")]
        Int32 Count(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6);

        Task<Int32> CountAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAsync'")]
        TEntry Find(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6);

        Task<TEntry> FindAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindAllAsync'")]
        TEntry FindAll(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6);

        Task<TEntry> FindAllAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'FindOrCreateAsync'")]
        TEntry FindOrCreate(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6);

        Task<TEntry> FindOrCreateAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default);

        [Obsolete("Please use 'RemoveAsync'")]
        TEntry Remove(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6);

        /// <summary>
        /// The six-part test removes through this method and then expects an empty repository after
        /// saving.
        /// </summary>
        Task<TEntry> RemoveAsync(TPk1 pk1, TPk2 pk2, TPk3 pk3, TPk4 pk4, TPk5 pk5, TPk6 pk6, CancellationToken? cancellationToken = default);
    }
}
