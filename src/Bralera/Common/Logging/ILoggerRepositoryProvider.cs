/*
 * Supplies the log4net repository whose appenders are searched for log files.
 */
using log4net.Repository;
namespace Bralera.Common.Logging
{
    public interface ILoggerRepositoryProvider
    {
        ILoggerRepository GetLoggerRepository();
    }
}
