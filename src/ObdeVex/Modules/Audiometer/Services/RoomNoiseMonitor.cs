/*
 * Turns noise levels from the manual device controller's microphone into one averaged room-noise
 * value and notifies a single listener on each update. Wiring enables the microphone and
 * subscribes to room-sound updates. A disconnect drops that subscription, and a later availability
 * signal wires it up again. The constructor wires up at once if a controller is already available,
 * then subscribes to the availability event.
 */
using System;
using System.Linq;
using ObdeVex.Common.Tools;
using ObdeVex.Modules.Audiometer.Models;
using TeslaIntegration.DeviceController;
using TeslaIntegration.Interfaces;

namespace ObdeVex.Modules.Audiometer.Services;

public class RoomNoiseMonitor
{
    private readonly AverageVolumeLevelCalculator averageVolumeLevelCalculator;

    private IDevice deviceController;
    private readonly DeviceControllerProvider deviceControllerProvider;

    /// <summary>
    /// Holds the most recent average, and stays at 0 until the first room-sound update arrives.
    /// </summary>
    private double roomNoise;

    public RoomNoiseMonitor(DeviceControllerProvider deviceControllerProvider,
        AverageVolumeLevelCalculator averageVolumeLevelCalculator)
    {
        this.averageVolumeLevelCalculator = averageVolumeLevelCalculator;

        if (deviceControllerProvider != null)
        {
            this.deviceControllerProvider = deviceControllerProvider;
            if (deviceControllerProvider.IsDeviceControllerAvailable)
                WireUpDevice();

            deviceControllerProvider.DeviceControllerAvailable += WireUpDevice;
        }
    }

    public double RoomNoise
    {
        get => roomNoise;
        // Raises RoomNoiseChanged on every assignment, even when the value is the same as before.
        set
        {
            roomNoise = value;
            RoomNoiseChanged?.Invoke();
        }
    }

    /// <summary>
    /// A plain Action property rather than an event, so assigning it replaces any earlier listener.
    /// </summary>
    public Action RoomNoiseChanged { get; set; }

    private void OnRoomSoundUpdated()
    {
        // Averages the Level of every entry in NoiseLevels at the time of the update, using the
        // injected calculator.
        RoomNoise = averageVolumeLevelCalculator.GetAverageOfSingleArray(
            deviceController.NoiseLevels.Select(tone => tone.Level).ToArray());
    }

    private void WireUpDevice()
    {
        deviceController = deviceControllerProvider.GetDeviceController(DeviceControllersIds.ManualController);
        deviceController.IsConnectedChanged += () =>
        {
            // Only the sound subscription is dropped here; the microphone setting and this
            // connection handler stay in place.
            if (!deviceController.IsConnected)
                deviceController.RoomSoundUpdated -= OnRoomSoundUpdated;
        };

        deviceController.SetMicEnable(true);
        // Removing before adding keeps a single OnRoomSoundUpdated subscription when wiring
        // repeats.
        deviceController.RoomSoundUpdated -= OnRoomSoundUpdated;
        deviceController.RoomSoundUpdated += OnRoomSoundUpdated;
    }
}
