/*
 * Creates the mailbox settings view model with all four dependencies passed as null.
 */
using ObdeVex.Modules.Kiosk.ViewModels.Settings;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    internal class DesignTimeMailboxSettingsViewModel : MailboxSettingsViewModel
    {
        internal DesignTimeMailboxSettingsViewModel()
            : base(null, null, null, null)
        {

        }
    }
}
