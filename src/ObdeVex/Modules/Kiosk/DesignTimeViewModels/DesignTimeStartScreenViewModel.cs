/*
 * Presets the start screen's button label, resource logo, sample header, visible footer and
 * two-line text.
 */
using System.Windows.Media.Imaging;

using ObdeVex.Modules.Kiosk.Tools;
using ObdeVex.Modules.Kiosk.ViewModels;
using ObdeVex.Modules.KioskEditor.Services;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeStartScreenViewModel : StartScreenViewModel
    {

        /// <summary>
        /// All five base dependencies are passed as null.
        /// </summary>
        public DesignTimeStartScreenViewModel() : base(null, null, null, null, null)
        {
            ButtonText = "Begin";
            MainLogo = new BitmapImage(new System.Uri($"pack://application:,,,/ObdeVex.Modules.Kiosk;component/Resources/arso.png", System.UriKind.Absolute));
            HeaderViewModel = new DesignTimeHeaderViewModel();
            FooterVisible = true;
            // The \n in this regular string produces a second line.
            MainText =
                "MainText\nnewLine";
        }
    }
}
