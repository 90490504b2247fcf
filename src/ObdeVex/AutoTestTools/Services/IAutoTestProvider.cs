using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools.Services
{
    /// <summary>
    /// Contains method to obtain instance of auto test with all it's components preconfigured
    /// </summary>
    public interface IAutoTestProvider
    {
        /// <summary>
        /// Returns a preconfigured auto test for the given device and channel.
        /// </summary>
        AutomaticTestTools GetAutoTest(IDevice device, IDeviceChannel deviceChannel);
    }
}
