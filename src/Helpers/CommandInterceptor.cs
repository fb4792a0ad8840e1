using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;
using Sellerix.Logger;

namespace Sellerix.DAL.Repositories.Helpers
{
    /// <summary>
    /// Counts the commands that one context sends. Interceptors are global to the process, so
    /// commands of other contexts are left out.
    /// </summary>
    public class CommandInterceptor : DbCommandInterceptor, ICommandInterceptor
    {
        /// <summary>
        /// Past this many commands the diagnostic is logged as a warning.
        /// </summary>
        public const int QueryCountLimit = 50;

        private readonly DbContext _context;
        private int _queryCount;

        public CommandInterceptor(DbContext context)
        {
            _context = context;
        }

        public override void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
            => Count(interceptionContext);

        public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
            => Count(interceptionContext);

        public override void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
            => Count(interceptionContext);

        private void Count(DbInterceptionContext interceptionContext)
        {
            if (interceptionContext.DbContexts.Contains(_context))
                _queryCount++;
        }

        public string GetQueryCountDiagnosticString(out LogLevel logLevel)
        {
            logLevel = _queryCount > QueryCountLimit ? LogLevel.Warning : LogLevel.Info;
            return $"{_queryCount} queries sent to the database (limit {QueryCountLimit}).";
        }
    }
}
