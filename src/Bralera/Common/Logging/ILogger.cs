/*
 * Contract for writing leveled messages and finding the files where log output is written.
 */
namespace Bralera.Common.Logging
{
    public interface ILogger
    {
        string GetFirstLogFilePath();

        string[] GetLogFilePaths();

        void Log(LogType type, string message);

        void Logformat(LogType type, string message, params object[] args);
    }
}
