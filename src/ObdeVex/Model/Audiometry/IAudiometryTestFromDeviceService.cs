/*
 * Device import contract that returns an ImportResult together with the product name and the test
 * as one tuple.
 */
using ObdeVex.Model.Audiometry.Interfacing;
using System.Threading.Tasks;
#pragma warning disable CS1591

namespace ObdeVex.Model.Audiometry
{
    public interface IAudiometryTestFromDeviceService {
        Task<(ImportResult result, string productName, AudiometryTest test)> TryGetDownloadResultsAsAudiometryTest();
    }
}
