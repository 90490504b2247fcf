/*
 * Subclasses the audiogram view model through its parameterless constructor and adds no sample
 * data.
 */
using ObdeVex.Modules.Kiosk.ViewModels;
#nullable enable

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    internal class DesignTimeAudiogramViewModel : AudiogramViewModel
    {
        public DesignTimeAudiogramViewModel()
            : base()
        {

        }
    }
}
