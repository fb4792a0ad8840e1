using Sellerix.DAL.IRepositories;
using Sellerix.DAL.Repositories.DbHelper;

namespace Sellerix.DAL.Repositories {

    /// <summary>
    /// Non-generic base of every repository, so RepositoryLibrary can hand one the shared context.
    /// </summary>
    public abstract class BaseRepository : IRepository {
        protected IEFDbContext Context { get; private set; }

        public virtual void Init(IEFDbContext context) {
            Context = context;
        }
    }
}
