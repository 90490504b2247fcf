/*
 * Severity levels that Logger maps one-to-one onto log4net's five logging methods.
 */
namespace Bralera.Common.Logging
{
    public enum LogType
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
