using System.Collections.Generic;
using System.Linq;

namespace Sellerix.DAL.IRepositories
{
    /// <summary>
    /// Non-generic marker for every repository, the type RepositoryLibrary caches and scans for.
    /// </summary>
    public interface IRepository
    {
    }

    /// <summary>
    /// Repository over one entity, queried with LINQ.
    /// </summary>
    public interface IRepository<TEntry> : IRepository, IQueryable<TEntry>
    {
        TEntry Add(TEntry entry);

        void AddRange(IEnumerable<TEntry> entries);

        TEntry Remove(TEntry entry);

        IEnumerable<TEntry> Remove(IEnumerable<TEntry> entries);
    }
}
