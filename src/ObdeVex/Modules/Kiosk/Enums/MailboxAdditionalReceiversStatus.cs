/*
 * Outcome of adding or removing an extra mailbox email receiver.
 */
namespace ObdeVex.Modules.Kiosk.Enums
{
    public enum MailboxAdditionalReceiversStatus
    {
        None,
        EmailAdded,
        EmailAlreadyExists,
        EmailDeleted
    }
}
