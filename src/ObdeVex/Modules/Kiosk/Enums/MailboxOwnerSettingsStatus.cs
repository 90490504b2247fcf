/*
 * Result of checking, saving or deleting mailbox owner settings and service availability.
 */
namespace ObdeVex.Modules.Kiosk.Enums
{
    public enum MailboxOwnerSettingsStatus
    {
        None,
        DataDeleted,
        SettingsVerifiedAndSaved,
        WrongCredentials,
        WrongServerSettings,
        ServiceUnavailable,
        ServiceAvailable
    }
}
