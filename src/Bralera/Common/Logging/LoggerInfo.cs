/*
 * Collects the File path of every FileAppender, subclasses included, attached to the provider's
 * repository, and returns null rather than an empty array when there are none.
 */
using log4net.Appender;
using System.Collections.Generic;
using System.Linq;
namespace Bralera.Common.Logging
{
    public class LoggerInfo
    {
        private ILoggerRepositoryProvider loggerRepositoryProvider;

        public LoggerInfo(ILoggerRepositoryProvider loggerRepositoryProvider)
        {
            this.loggerRepositoryProvider = loggerRepositoryProvider;
        }

        public string[] GetLogFilePaths()
        {
            IEnumerable<FileAppender> fileAppenders = loggerRepositoryProvider
                                                        .GetLoggerRepository()
                                                        .GetAppenders()
                                                        .OfType<FileAppender>();

            // Logger.GetFirstLogFilePath expects null here; with two file appenders the result
            // holds two paths, in the order GetAppenders returns them.
            if (fileAppenders.Any())
            {
                return fileAppenders.Select(a => a.File).ToArray();
            }
            return null;
        }
    }
}
