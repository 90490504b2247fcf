using System.Windows.Media;
using ObdeVex.Domain;

namespace ObdeVex.Common.AudiometryChart.Model
{
    /// <summary>
    /// Provides test colors to audiometry chart
    /// </summary>
    public interface ITestColorProvider
    {
        /// <summary>
        /// Gets the main color for the test.
        /// </summary>
        /// <param name="ear">The ear.</param>
        /// <returns></returns>
        Brush GetMainBrush(Ear ear);
    }
}
