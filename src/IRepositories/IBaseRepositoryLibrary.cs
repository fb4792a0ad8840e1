namespace Sellerix.DAL.IRepositories
{
    /// <summary>
    /// Hands out repositories by their interface.
    /// </summary>
    public interface IBaseRepositoryLibrary
    {
        TRepository Get<TRepository>() where TRepository : IRepository;

        string GetTableName<TEntity>() where TEntity : class;
    }

    /// <summary>
    /// Library that also exposes its context through the contract TIBaseContext.
    /// </summary>
    public interface IBaseRepositoryLibrary<TIBaseContext> : IBaseRepositoryLibrary
    {
        TIBaseContext BaseContext { get; }
    }
}
