// Stand-in for MahApps.Metro's MessageDialogStyle (the MahApps.Metro library is not served here), written from its callers.
namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        /// <summary>One button that confirms.</summary>
        Affirmative = 0,

        /// <summary>A button that confirms and one that declines.</summary>
        AffirmativeAndNegative = 1,
    }
}
