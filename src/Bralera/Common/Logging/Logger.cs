/*
 * Wraps a named log4net logger. Each constructor first configures log4net from XML, then fetches
 * the logger and builds a LoggerInfo over the default repository. Log routes a LogType to the
 * matching log4net method, Logformat formats the message before doing the same, and the path
 * getters defer to LoggerInfo.
 */
using log4net;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bralera.Common.Logging
{
    public class Logger : ILogger
    {
        private ILog log;
        private LoggerInfo loggerInfo;

        public Logger(string loggerName)
        {
            // Reads the application's config file; log4net configuration is global, so each new
            // Logger reapplies it for every logger.
            log4net.Config.XmlConfigurator.Configure();
            log = LogManager.GetLogger(loggerName);

            loggerInfo = new LoggerInfo(new LoggerRepositoryProvider());
        }

        public Logger(string loggerName, Stream config)
        {
            log4net.Config.XmlConfigurator.Configure(config);
            log = LogManager.GetLogger(loggerName);

            loggerInfo = new LoggerInfo(new LoggerRepositoryProvider());
        }

        public string GetFirstLogFilePath()
        {
            return GetLogFilePaths()?.FirstOrDefault();
        }

        public string[] GetLogFilePaths()
        {
            return loggerInfo.GetLogFilePaths();
        }

        public void Log(LogType type, string message)
        {
            // A value outside the five defined levels matches no case, so nothing is logged.
            switch (type)
            {
                case LogType.Debug: log.Debug(message); break;
                case LogType.Info: log.Info(message); break;
                case LogType.Warning: log.Warn(message); break;
                case LogType.Error: log.Error(message); break;
                case LogType.Fatal: log.Fatal(message); break;
            }
        }

        public void Logformat(LogType type, string message, params object[] args)
        {
            // Invariant culture keeps formatted numbers the same on every machine; a placeholder
            // index beyond args throws FormatException.
            message = string.Format(CultureInfo.InvariantCulture, message, args);
            Log(type, message);
        }
    }
}
