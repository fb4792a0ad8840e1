/*
 * Binds the generic repository to BaseEntityContext and hands saving straight to that context.
 */
using System.Threading.Tasks;
using Sellerix.DAL.Repositories.DbHelper;

namespace Sellerix.DAL.Repositories
{
    public class RepositoryLibrary : RepositoryLibrary<BaseEntityContext>
    {
        public RepositoryLibrary() { }
        public RepositoryLibrary(BaseEntityContext context) : base(context) { }

        public override Task<int> SaveChangesAsync()
        {
            // Returns the context's task without awaiting, so its count and any fault reach the
            // caller unchanged.
            return Context.SaveChangesAsync();
        }
    }
}
