/*
 * Returns log4net's default repository, so path lookups see the appenders configured
 * application-wide.
 */
using log4net;
using log4net.Repository;

namespace Bralera.Common.Logging
{
    public class LoggerRepositoryProvider : ILoggerRepositoryProvider
    {
        public ILoggerRepository GetLoggerRepository()
        {
            return LogManager.GetRepository();
        }
    }
}
