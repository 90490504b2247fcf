/*
 * Presets a text slide with one long filler paragraph, a forward button label and the sample
 * header.
 */
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeTextViewModel : TextViewModel
    {
        public DesignTimeTextViewModel()
            : base()
        {
            // A long paragraph with no line breaks shows how the view wraps unbroken text.
            MainText =
                "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat. Duis aute irure dolor in reprehenderit in voluptate velit esse cillum dolore eu fugiat nulla pariatur. Excepteur sint occaecat cupidatat non proident, sunt in culpa qui officia deserunt mollit anim id est laborum";

            ButtonForwardText = "GO!";
            HeaderViewModel = new DesignTimeHeaderViewModel();
        }
    }
}
