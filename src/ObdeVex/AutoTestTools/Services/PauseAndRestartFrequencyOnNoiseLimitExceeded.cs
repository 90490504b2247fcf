/*
 * Flags when averaged room noise from the device rises above an acceptable level and invokes
 * NoiseLimitExceededChanged each time that flag flips. Room sound updates and new limits from the
 * listener both lead to OnRoomSoundChanged. On each new crossing above the limit, a background
 * task blocks rechecks for two seconds and then re-evaluates.
 */
using ObdeVex.Common.Tools;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools.Services
{
    /// <summary>
    /// Represents safety enclosure that limits sound source when measured background noise level exceeds frequency test stimulus. 
    /// It pausing frequency presentation and waits for next presentation.
    /// </summary>
    public class PauseAndRestartFrequencyOnNoiseLimitExceeded
    {
        /// <summary>
        /// Public delegate field, invoked with no arguments whenever noiseLimitExceeded flips in
        /// either direction.
        /// </summary>
        public Action NoiseLimitExceededChanged;

        private readonly AutoTestAcceptableNoiseLevelListener autoTestAcceptableNoiseLevelListener;
        private readonly AverageVolumeLevelCalculator averageVolumeLevelCalculator = new AverageVolumeLevelCalculator();
        private double acceptableNoiseLevel;
        private CancellationToken cancelToken;
        private CancellationTokenSource cts;
        private IDevice device;
        private bool isCheckingNoiseLevel;
        private bool isRoomSoundBlocked;
        private bool noiseLimitExceeded = false;

        public PauseAndRestartFrequencyOnNoiseLimitExceeded(IDevice device, IAutoTestSettingService autoTestSettingService, AutoTestAcceptableNoiseLevelListener autoTestAcceptableNoiseLevelListener)
        {
            this.device = device;
            // This is fixed at construction, so a finite level sent later by the listener does not
            // turn checking on.
            this.isCheckingNoiseLevel = autoTestSettingService.AcceptableNoiseLimit < double.PositiveInfinity;
            this.acceptableNoiseLevel = autoTestSettingService.AcceptableNoiseLimit;
            device.RoomSoundUpdated += OnRoomSoundChanged;
            if (autoTestAcceptableNoiseLevelListener != null)
            {
                this.autoTestAcceptableNoiseLevelListener = autoTestAcceptableNoiseLevelListener;
                // Assignment replaces any callback the listener held before.
                autoTestAcceptableNoiseLevelListener.acceptanceNoiseLevelChanged = AcceptanceLevelChanged;
            }
        }

        public bool NoiseLimitExceeded => noiseLimitExceeded;

        private void AcceptanceLevelChanged(double acceptanceLevel)
        {
            acceptableNoiseLevel = acceptanceLevel;
            // Re-evaluates at once: lowering the limit from 60 to 50 while noise averages 55 sets
            // the flag without waiting for a room sound update.
            this.OnRoomSoundChanged();
        }

        private void OnRoomSoundChanged()
        {
            if (isRoomSoundBlocked || !isCheckingNoiseLevel)
            {
                return;
            }

            var volumeLevel = averageVolumeLevelCalculator.GetAverageOfSingleArray(device.NoiseLevels.Select(tone => tone.Level).ToArray());

            if (volumeLevel > acceptableNoiseLevel)
            {
                if (!noiseLimitExceeded)
                {
                    noiseLimitExceeded = true;

                    // Each new crossing disposes the previous source and gets a fresh token.
                    cts?.Dispose();
                    cts = new CancellationTokenSource();
                    cancelToken = cts.Token;
                    Task.Run(async () =>
                    {
                        cancelToken.ThrowIfCancellationRequested();

                        // While blocked, every call returns early, so the flag stays set for at
                        // least two seconds.
                        isRoomSoundBlocked = true;
                        await Task.Delay(2000);
                        isRoomSoundBlocked = false;

                        cancelToken.ThrowIfCancellationRequested();

                        // If noise is still above the limit here, the flag is already true, so no
                        // further task starts.
                        this.OnRoomSoundChanged();
                    }, cancelToken);

                    NoiseLimitExceededChanged?.Invoke();
                }
            }
            else
            {
                if (noiseLimitExceeded)
                {
                    noiseLimitExceeded = false;

                    NoiseLimitExceededChanged?.Invoke();
                }
            }
        }
    }
}
