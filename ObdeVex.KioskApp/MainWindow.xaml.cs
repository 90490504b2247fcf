/*
 * Sets up the main kiosk window according to the command line. The constructor chooses full
 * screen, a normal window, or a window with no title bar. On Loaded, optional size arguments set
 * the width, the height and two scale factors, which are dependency properties so they can be
 * bound.
 */
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.Tools;
using MahApps.Metro.Controls;
using System.Windows;

namespace ObdeVex.KioskApp
{
    public partial class MainWindow : MetroWindow
    {
        #region Dependency properties
        /// <summary>
        /// Registered under the name ScaleFactorX, matching the CLR wrapper rather than the field.
        /// The default of 1 means no scaling until Loaded sets a value.
        /// </summary>
        public static readonly DependencyProperty ScalePropertyX = DependencyProperty.Register("ScaleFactorX", typeof(double),
            typeof(MainWindow), new PropertyMetadata((double)1));
        public static readonly DependencyProperty ScalePropertyY = DependencyProperty.Register("ScaleFactorY", typeof(double),
            typeof(MainWindow), new PropertyMetadata((double)1));

        public double ScaleFactorX
        {
            get { return (double)GetValue(ScalePropertyX); }
            set { SetValue(ScalePropertyX, value); }
        }

        public double ScaleFactorY
        {
            get { return (double)GetValue(ScalePropertyY); }
            set { SetValue(ScalePropertyY, value); }
        }
        #endregion

        private string[] args;

        /// <summary>
        /// The arguments are stored before Loaded, which reads them again for sizing.
        /// </summary>
        public MainWindow(string[] args)
        {
            this.args = args;
            InitializeComponent();

            // A mode not handled by the switch leaves the window as its XAML defines it.
            EScreenMode screenMode = ScreenModeArgumentsInterpreter.GetScreenMode(args);
            switch (screenMode)
            {
                case EScreenMode.FullScreen:
                    // No window chrome and no caption buttons, and the maximized window also
                    // covers the taskbar.
                    this.UseNoneWindowStyle = true;
                    this.IgnoreTaskbarOnMaximize = true;
                    this.ShowMinButton = false;
                    this.ShowMaxRestoreButton = false;
                    this.ShowCloseButton = false;
                    this.WindowState = WindowState.Maximized;
                    break;
                case EScreenMode.Window:
                    this.UseNoneWindowStyle = false;
                    this.ShowTitleBar = true;
                    this.IgnoreTaskbarOnMaximize = false;
                    this.ShowMinButton = true;
                    this.ShowMaxRestoreButton = true;
                    this.ShowCloseButton = true;
                    this.WindowState = WindowState.Normal;
                    break;
                // Keeps the normal window style but hides the title bar and the caption buttons.
                case EScreenMode.NoTopBarWindow:
                    this.UseNoneWindowStyle = false;
                    this.ShowTitleBar = false;
                    this.IgnoreTaskbarOnMaximize = false;
                    this.ShowMinButton = false;
                    this.ShowMaxRestoreButton = false;
                    this.ShowCloseButton = false;
                    this.WindowState = WindowState.Normal;
                    break;
            }
        }

        private void thisWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ScreenAdjustmentArgumentsInterpreter screenAdjustment = new ScreenAdjustmentArgumentsInterpreter();
            // Nothing changes when the arguments do not parse, so both scale factors stay at 1.
            if (screenAdjustment.TryInterpreteArguments(this.args))
            {
                this.ScaleFactorX = screenAdjustment.GetScaleFactorX();
                this.ScaleFactorY = screenAdjustment.GetScaleFactorY();
                this.Width = screenAdjustment.AppScreenWidth;
                this.Height = screenAdjustment.AppScreenHeight;
            }
        }
    }
}
