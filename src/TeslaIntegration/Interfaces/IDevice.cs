using System;
using System.Threading.Tasks;
using CommonComunications;

namespace TeslaIntegration.Interfaces
{
    /// <summary>
    /// One connected audiometer. Event members are plain Action properties, so subscribers combine
    /// with += and -=.
    /// </summary>
    public interface IDevice
    {
        Action IsConnectedChanged { get; set; }

        Action IsPatientButtonPressedChanged { get; set; }

        Action IsSignalOver50PercentChanged { get; set; }

        Action RoomSoundUpdated { get; set; }

        bool IsPatientButtonPressed { get; set; }

        /// <summary>
        ///     Gets the number of channels connected to device.
        /// </summary>
        Task<int> GetChannelsCountAsync();

        /// <summary>
        /// Synchronous counterpart of GetChannelsCountAsync.
        /// </summary>
        int GetChannelsCount();

        DateTime GetCalibrationDate();

        ulong GetSerialNo();

        /// <summary>
        /// One entry per output channel; wrappers are built from this list.
        /// </summary>
        IDeviceChannel[] Channels { get; }

        /// <summary>
        ///     Value indicating whether device is connected or not.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        ///     Contains noise levels.
        /// </summary>
        Tone[] NoiseLevels { get; }

        /// <summary>
        ///     Gets the product name.
        /// </summary>
        /// <value>
        ///     The product name.
        /// </value>
        string ProductName { get; }

        /// <summary>
        ///     Current connection state.
        /// </summary>
        EConnectionState ConnectionState { get; set; }

        void SetMicEnable(bool value);

        void SetOutputLevelMode(OutputLevelMode isHL);
    }
}
