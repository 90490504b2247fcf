using Bralera.DataProvider;
using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// Target is passed by ref so the implementation may replace the instance.
    /// </summary>
    public interface ITestResultsCopyService
    {
        /// <summary>
        /// Try copying test results from source to target.
        /// </summary>
        /// <returns>True if the target was modified, false otherwise.</returns>
        bool TryCopyTestResults(StagingTest source, ref StagingTest target);
    }
}
