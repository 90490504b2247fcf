/*
 * Presets the end-screen texts, a sample header and a visible footer.
 */
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeEndScreenViewModel : EndScreenViewModel
    {
        public DesignTimeEndScreenViewModel()
            : base()
        {
            FinishButtonText = "Finish";
            MainText = "Thank you for participating in the test. Results will be send to your e-mail";
            // Uses the same sample header as the other design-time screens.
            HeaderViewModel = new DesignTimeHeaderViewModel();
            FooterVisible = true;
        }
    }
}
