/*
 * Chooses how mail attachments are produced: simple, advanced or custom.
 */
namespace ObdeVex.Modules.Kiosk.Model
{
    public enum MailAttachmentMode
    {
        Simple,
        Advanced,
        Custom,
    }
}
