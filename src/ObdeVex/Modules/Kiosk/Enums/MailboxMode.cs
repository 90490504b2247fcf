/*
 * Selects which of three mailbox configuration styles is in use.
 */
namespace ObdeVex.Modules.Kiosk.Enums
{
    public enum MailboxMode
    {
        Regular,
        Personalized,
        Advanced
    }
}
