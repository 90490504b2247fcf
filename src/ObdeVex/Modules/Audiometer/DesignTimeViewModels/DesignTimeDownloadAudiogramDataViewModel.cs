/*
 * Subclasses the download view model, passes null for each of the nine base constructor arguments,
 * and marks a download as in progress.
 */
using ObdeVex.Modules.Audiometer.ViewModels;

namespace ObdeVex.Modules.Audiometer.DesignTimeViewModels
{
    public class DesignTimeDownloadAudiogramDataViewModel : DownloadAudiogramDataViewModel
    {
        public DesignTimeDownloadAudiogramDataViewModel() : base(null, null, null, null, null, null, null, null, null)
        {
            DownloadInProgress = true;
        }
    }
}
