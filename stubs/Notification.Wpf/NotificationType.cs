// Stand-in for the Notification.Wpf enums (the library is not served here), written from their callers.
namespace Notification.Wpf
{
    /// <summary>
    /// Kind of a toast; it picks the toast's colour.
    /// </summary>
    public enum NotificationType
    {
        Information,
        Success,
        Warning
    }

    /// <summary>
    /// How the toast's message is cut; the callers show it whole.
    /// </summary>
    public enum NotificationTextTrimType
    {
        NoTrim
    }
}
