/*
 * Adapts the device's parameterless button-change notification into an IPatientResponseService
 * event. The event carries the pressed state read from the device when the change fires.
 * RaiseButtonPressedChangedEvent can also raise the event directly.
 */
using System;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools.Services
{
    public class DevicePatientResponseService : IPatientResponseService
    {
        private readonly IDevice device;

        public DevicePatientResponseService(IDevice device)
        {
            this.device = device;
            // With a null device nothing is subscribed, so only direct calls to
            // RaiseButtonPressedChangedEvent raise the event.
            if (device != null)
            {
                device.IsPatientButtonPressedChanged += Device_IsPatientButtonPressedChanged;
            }
        }

        public event EventHandler<PatientButtonChangedArgs> IsPatientButtonPressedChanged;

        public void RaiseButtonPressedChangedEvent(bool pressed)
        {
            IsPatientButtonPressedChanged?.Invoke(this, new PatientButtonChangedArgs() { IsPressed = pressed });
        }

        private void Device_IsPatientButtonPressedChanged()
        {
            this.RaiseButtonPressedChangedEvent(this.device.IsPatientButtonPressed);
        }
    }
}
