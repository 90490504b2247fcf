/*
 * Notification area name; nameof keeps the value equal to the identifier.
 */
namespace ObdeVex.Common.Tools
{
     public static class NotificationAreaNames
     {
          public const string MainWindowNotificationArea = nameof(MainWindowNotificationArea);
     }
}
