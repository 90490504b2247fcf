namespace TeslaIntegration.DeviceController
{
    /// <summary>
    /// Applies setup to the controller created for the id it configures; ids are compared with
    /// Equals, as the provider's dictionary compares them.
    /// </summary>
    public interface IDeviceControllerConfigurator
    {
        object ConfiguredDeviceId { get; }
        void Setup(DeviceController deviceController);
    }
}
