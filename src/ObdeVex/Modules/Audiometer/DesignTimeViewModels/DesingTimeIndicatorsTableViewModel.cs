/*
 * Subclasses the indicators table view model with sample values. Its visibility flags are set to
 * true, and set and null indicators are mixed, such as a left category of 3 with a null right one.
 */
using ObdeVex.Modules.Audiometer.ViewModels;

namespace ObdeVex.Modules.Audiometer.DesignTimeViewModels
{
    public class DesingTimeIndicatorsTableViewModel : IndicatorsTableViewModel
    {
        public DesingTimeIndicatorsTableViewModel()
        {
            NormSingleSrtVisible = true;
            NormMultiSrtVisible = true;
            IsHSEVisible = true;
            LeftHseCat = 3;
            RightHseCat = null;
            HseCat4 = true;
            UnilateralHearingLoss = null;
            PtaLeft = 2.0;
            PtaRight = 1.0;
            IsNIHLVisible = true;
            LeftNIHL = 3.0;
            RightNIHL = 7.0;
            PhlCalculationEnabled = true;
            PHL = 24.5;
        }
    }
}
