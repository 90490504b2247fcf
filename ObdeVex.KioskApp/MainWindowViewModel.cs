/*
 * Sets the height of the main content region. When a listed text field gets focus, the region
 * shrinks to 65% of the primary screen height, and it returns to full height when focus is lost.
 * In pc mode the height stays NaN and focus changes are not followed.
 */
using ObdeVex.Modules.Common.Services;
using Bralera.Common.Services;
using Prism.Mvvm;
using System;
using System.Linq;
using System.Windows;

namespace ObdeVex.KioskApp
{
    public class MainWindowViewModel : BindableBase
    {
        private const double CollapsPercentForContent = 0.65;
        private double contentRegionHeight;
        private int primaryScreenHeight;

        public MainWindowViewModel(FocusOnEditableNotifier focusNotifier, IApplicationArgumentsService applicationArgumentsService)
        {
            // Any argument containing pcmode counts here. A NaN height lets WPF size the region
            // automatically.
            if (applicationArgumentsService.Arguments.Any(a => a.Contains("pcmode")))
            {
                ContentRegionHeight = double.NaN;
            }
            else
            {
                // The screen height is read once here, so later resolution changes are not picked
                // up.
                primaryScreenHeight = (int)SystemParameters.PrimaryScreenHeight;
                ContentRegionHeight = primaryScreenHeight;
                focusNotifier.FocusChanged += editableFocusNotifier_FocusChanged;
            }
        }

        public double ContentRegionHeight
        {
            get => contentRegionHeight;
            set => SetProperty(ref contentRegionHeight, value);
        }

        private void editableFocusNotifier_FocusChanged(object sender, EventArgs e)
        {
            if (e is FocusNotifierEventArgs args)
            {
                if (args.GetFocus)
                {
                    // For example, a 1080-pixel screen gives 1080 × 0.65 = 702.
                    ContentRegionHeight = primaryScreenHeight * CollapsPercentForContent;
                }
                else
                {
                    ContentRegionHeight = primaryScreenHeight;
                }
            }
        }
    }
}
