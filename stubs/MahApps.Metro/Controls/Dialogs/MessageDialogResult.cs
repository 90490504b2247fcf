// Stand-in for MahApps.Metro's MessageDialogResult (the MahApps.Metro library is not served here), written from its callers.
namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogResult
    {
        Negative = 0,
        Affirmative = 1,
    }
}
