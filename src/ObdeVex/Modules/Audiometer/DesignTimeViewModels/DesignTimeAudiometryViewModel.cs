/*
 * Subclasses the audiometry view model with a parameterless constructor that sets an empty trace
 * list, sample tone results and the right-ear-on-left layout.
 */
using System.Collections;
using ObdeVex.Modules.Audiometer.ViewModels;

namespace ObdeVex.Modules.Audiometer.DesignTimeViewModels
{
    public class DesignTimeAudiometryViewModel : AudiometryViewModel
    {
        public DesignTimeAudiometryViewModel()
        {
            Traces = new ArrayList();
            ToneResultVM = new DesignTimeToneResultViewModel();
            Layout = AudiogramLayout.RightEarOnLeftSide;
        }
    }
}
