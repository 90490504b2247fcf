/*
 * Creates the notifications view model with all five dependencies passed as null.
 */
using ObdeVex.Modules.Kiosk.ViewModels;

#nullable enable

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    internal class DesignTimeNotificationsViewModel : NotificationsViewModel
    {
        public DesignTimeNotificationsViewModel()
            : base(null, null, null, null, null) { }
    }
}
