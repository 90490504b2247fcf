/*
 * Supplies a header with two text lines and a logo read from an embedded resource, and shows only
 * the logo and the first line.
 */
using System.Windows.Media.Imaging;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeHeaderViewModel : ViewModels.HeaderViewModel
    {
        public DesignTimeHeaderViewModel()
            : base()
        {
            HeaderText1 = "HEARING TEST";
            HeaderText2 = "Company XXX";
            // The pack URI resolves the icon from the resources of the ObdeVex.Modules.Kiosk
            // assembly.
            HeaderLogo =
                new BitmapImage(new System.Uri(@"pack://application:,,,/ObdeVex.Modules.Kiosk;component/Resources/BraleraIcon.ico", System.UriKind.Absolute));
            LogoVisible = true;
            HeaderText1Visible = true;
            HeaderText2Visible = false;
        }
    }
}
