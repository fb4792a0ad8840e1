namespace Sellerix.DAL.Repositories.DbHelper
{
    /// <summary>
    /// Read-only part of the context contract.
    /// </summary>
    public interface IReadOnlyBaseDbContext
    {
        /// <summary>
        /// Gives the store table that the model maps TEntity to.
        /// </summary>
        string GetTableName<TEntity>() where TEntity : class;
    }
}
