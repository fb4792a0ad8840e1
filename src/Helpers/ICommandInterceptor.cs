using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using Sellerix.Logger;


namespace Sellerix.DAL.Repositories.Helpers
{
    /// <summary>
    /// Interceptor
    /// </summary>
    public interface ICommandInterceptor
    {
        /// <summary>
        /// returns string about queries
        /// </summary>
        string GetQueryCountDiagnosticString(out LogLevel logLevel);        
    }
}
