/*
 * Configures Logger from log4net XML held in memory, with a memory appender and a file appender on
 * the root. It logs one warning and one formatted error, then checks the log4net levels they
 * reached, the rendered text, and that the logger reports the configured file as its first log
 * file. The configuration applies to all of log4net, so the test resets it at the end.
 */
using System.IO;
using System.Linq;
using System.Text;
using Bralera.Common.Logging;
using log4net;
using log4net.Appender;
using log4net.Core;
using Xunit;

namespace ObdeVex.Tests
{
    // Not beside the pipe tests: 046 logs to the same "File" logger.
    [Collection("File logger")]
    public class LoggingTests
    {
        [Fact]
        public void ALogLineReachesTheConfiguredAppenderAtTheMappedLevelAndTheLogFileIsFound()
        {
            // A random file name keeps separate runs from writing to the same file.
            string file = Path.Combine(Path.GetTempPath(), "obdevex-test-" + Path.GetRandomFileName() + ".log");
            string config = "<log4net>"
                + "<appender name=\"Memory\" type=\"log4net.Appender.MemoryAppender\" />"
                + "<appender name=\"File\" type=\"log4net.Appender.FileAppender\"><file value=\"" + file + "\" />"
                + "<layout type=\"log4net.Layout.SimpleLayout\" /></appender>"
                + "<root><level value=\"ALL\" /><appender-ref ref=\"Memory\" /><appender-ref ref=\"File\" /></root>"
                + "</log4net>";

            var logger = new Logger("File", new MemoryStream(Encoding.UTF8.GetBytes(config)));
            logger.Log(LogType.Warning, "device lost");
            // LogType.Warning maps to log4net Warn and Error maps to Error; the argument is
            // formatted into the message before it is logged.
            logger.Logformat(LogType.Error, "level {0}", 1.5);

            // Only this logger's events: other libraries (NHibernate) log to the same root meanwhile.
            LoggingEvent[] events = LogManager.GetRepository().GetAppenders().OfType<MemoryAppender>().Single().GetEvents()
                .Where(e => e.LoggerName == "File").ToArray();
            Assert.Equal(new[] { Level.Warn, Level.Error }, events.Select(e => e.Level));
            Assert.Equal("level 1.5", events[1].RenderedMessage);
            Assert.Equal(file, logger.GetFirstLogFilePath());
            // Resets the shared repository so that later tests do not log into this memory
            // appender and file.
            LogManager.ResetConfiguration();
        }
    }
}
