/*
 * Relays patient-button presses from the manual device controller to subscribers as
 * PatientButtonChangedArgs. The constructor subscribes to the provider's availability event and
 * also wires up at once if a controller is already available, so the link is made whichever
 * happens first. Each time the device signals a change, the handler reads the controller's current
 * pressed state and raises this service's event with it.
 */
using System;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Modules.Audiometer.Models;
using TeslaIntegration.DeviceController;

namespace ObdeVex.Modules.Audiometer.Services;

public class AudiogramPatientResponseService : IPatientResponseService
{
    private readonly DeviceControllerProvider deviceControllerProvider;
    private DeviceController deviceController;

    public AudiogramPatientResponseService(DeviceControllerProvider deviceControllerProvider)
    {
        this.deviceControllerProvider = deviceControllerProvider;

        // With a null provider, nothing is wired and the event fires only through
        // RaiseButtonPressedChangedEvent.
        if (deviceControllerProvider != null)
        {
            deviceControllerProvider.DeviceControllerAvailable += WireUpDevice;
            if (deviceControllerProvider.IsDeviceControllerAvailable)
                WireUpDevice();
        }
    }

    public event EventHandler<PatientButtonChangedArgs> IsPatientButtonPressedChanged;

    public void RaiseButtonPressedChangedEvent(bool pressed)
    {
        IsPatientButtonPressedChanged?.Invoke(this, new PatientButtonChangedArgs {IsPressed = pressed});
    }

    private void Device_IsPatientButtonPressedChanged()
    {
        RaiseButtonPressedChangedEvent(deviceController.IsPatientButtonPressed);
    }

    private void WireUpDevice()
    {
        // Each wiring overwrites the stored controller, so later button reads use the controller
        // fetched most recently.
        deviceController = deviceControllerProvider.GetDeviceController(DeviceControllersIds.ManualController);
        // A device that becomes available again keeps one handler.
        deviceController.IsPatientButtonPressedChanged -= Device_IsPatientButtonPressedChanged;
        deviceController.IsPatientButtonPressedChanged += Device_IsPatientButtonPressedChanged;
    }
}
