namespace TeslaIntegration.DeviceController
{
    /// <summary>
    /// Applies setup to the controller created for the id it configures; ids are compared with ==,
    /// so by reference for boxed or non-string ids.
    /// </summary>
    public interface IDeviceControllerConfigurator
    {
        object ConfiguredDeviceId { get; }
        void Setup(DeviceController deviceController);
    }
}
