/*
 * Kinds of updater notice: mandatory, optional, web warning or plain warning.
 */
namespace ObdeVex.Modules.Common.Enums
{
    public enum UpdaterNotificationType
    {
        Mandatory,
        Optional,
        WebWarning,
        Warning
    }
}
