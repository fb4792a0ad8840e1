using System;
using System.Threading.Tasks;
using Sellerix.DAL.Repositories.DbHelper;

namespace Sellerix.DAL.Repositories
{
    /// <summary>
    /// Library whose context is reached through IBaseDbContext.
    /// </summary>
    public class RepositoryLibrary<T> : RepositoryLibrary<T, IBaseDbContext>
        where T : IBaseDbContext, IEFDbContext, IDisposable, new()
    {
        public RepositoryLibrary() { }
        public RepositoryLibrary(T context) : base(context) { }

        /// <summary>
        /// Saves every change the shared context tracks and returns how many entries were written.
        /// </summary>
        public virtual Task<int> SaveChangesAsync()
        {
            return Task.FromResult(BaseContext.SaveChanges());
        }
    }
}
