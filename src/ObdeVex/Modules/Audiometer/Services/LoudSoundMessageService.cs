/*
 * Decides whether a loud-sound message should be shown and raises ShowMessageChanged only when
 * that decision flips. The message is on when the last cursor intensity is at least 100, a device
 * is connected and the extended-range notification setting is on. The result is recomputed on each
 * intensity change, each device-ready change and each SettingsSaveEvent, and each handler updates
 * its own input before calling the shared recompute.
 */
using System;
using Bralera.DataProvider;
using ObdeVex.Modules.Common.Events;
using Prism.Events;
using TeslaIntegration.Connection;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class LoudSoundMessageService
    {
        #region Constructors

        public LoudSoundMessageService(DeviceIsConnectedChangedNotifier deviceIsConnectedChangedNotifier,
            AudiogramCursorPositionService audiogramCursorPositionService, SettingsService settingsService, IEventAggregator eventAggregator)
        {
            if (deviceIsConnectedChangedNotifier != null)
            {
                this.deviceIsConnectedChangedNotifier = deviceIsConnectedChangedNotifier;
                this.deviceIsConnectedChangedNotifier.IsDeviceReadyChanged +=
                    this.DeviceIsConnectedChangedNotifier_IsDeviceReadyChanged;
                // The connection state is captured at startup, but no message is raised until the
                // first event because showMessage and isLoudTonePresented start false.
                this.isTeslaLikeDeviceConnected = deviceIsConnectedChangedNotifier.IsDeviceConnected;

            }

            if (audiogramCursorPositionService != null)
            {
                this.audiogramCursorPositionService = audiogramCursorPositionService;
                this.audiogramCursorPositionService.IntensityChanged += this.AudiogramCursorPositionService_IntensityChanged;
            }

            if (settingsService != null)
            {
                this.settingsService = settingsService;
            }

            if (eventAggregator != null)
            {
                // Recomputing after a settings save lets a change to the notification setting show
                // or hide the message without waiting for a new intensity.
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(this.ReloadSettings);
            }
        }

   
        #endregion

        #region Public Event

        /// <summary>
        /// A public delegate field rather than an event, so subscribers can assign or combine it
        /// directly.
        /// </summary>
        public Action<bool> ShowMessageChanged;

        #endregion

        #region Private Fields

        private AudiogramCursorPositionService audiogramCursorPositionService;
        private DeviceIsConnectedChangedNotifier deviceIsConnectedChangedNotifier;
        private bool isLoudTonePresented;
        private bool isTeslaLikeDeviceConnected;
        private SettingsService settingsService;
        private bool showMessage;

        /// <summary>
        /// Inclusive threshold: an intensity of 100 counts as loud and 99.5 does not.
        /// </summary>
        private const double loudValue = 100;

        #endregion

        #region Event Handlers

        private void AudiogramCursorPositionService_IntensityChanged(double newVal)
        {
            this.isLoudTonePresented = newVal >= LoudSoundMessageService.loudValue;
            this.InvokeEventIfValueChanged();
        }

        private void DeviceIsConnectedChangedNotifier_IsDeviceReadyChanged()
        {
            this.isTeslaLikeDeviceConnected = this.deviceIsConnectedChangedNotifier.IsDeviceConnected;
            this.InvokeEventIfValueChanged();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The message is shown only while a device is connected and the notification setting is on,
        /// so disconnecting or turning the setting off hides it.
        /// </summary>
        private void InvokeEventIfValueChanged()
        {
            // The notification setting is read live on each recompute rather than cached, so a
            // saved change takes effect at the next trigger.
            bool newValue = this.isLoudTonePresented && this.isTeslaLikeDeviceConnected && this.settingsService.ShowExtendedRangeNotification;
            if (this.showMessage != newValue)
            {
                this.showMessage = newValue;

                // Subscribers receive only transitions. Repeated loud intensities while the
                // message is already shown raise nothing.
                this.ShowMessageChanged?.Invoke(this.showMessage);
            }
        }

        private void ReloadSettings()
        {
            this.InvokeEventIfValueChanged();
        }
        #endregion
    }
}
