/*
 * Drives an audiometer device channel from the manual test view. Cursor frequency changes are only
 * remembered, and the frequency is sent to the device just before the next device command. Cursor
 * intensity changes either jump the level or ramp it through ContinousLevelIncreaser, depending on
 * the tone switch XOR interrupter mode. Changes to the selected ear choose the output speaker.
 * Device work is enqueued on one TaskQueue, and each queued action first checks that the
 * controller is connected. The controller is fetched with DeviceControllersIds.ManualController
 * whenever the provider reports it available.
 */
using System.Threading.Tasks;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.ViewModels;
using Prism.Commands;
using Prism.Events;
using TeslaIntegration.DeviceController;
using TeslaIntegration.Interfaces;

namespace ObdeVex.Modules.Audiometer.TonePlayer
{
    public class ManualTonePlayer
    {
        private readonly AudiogramCursorPositionService audiogramCursorPositionService;
        private readonly DeviceControllerProvider deviceControllerProvider;

        private readonly ReadingTypeHolder readingTypeHolder;
        private readonly SettingsService settingsService;
        /// <summary>
        /// lastSelectedFrequency tracks the cursor and lastSendFrequency the last value sent to the
        /// device. Both start at 125, so nothing is sent until the cursor moves to another
        /// frequency.
        /// </summary>
        private int lastSelectedFrequency = 125;
        private int lastSendFrequency = 125;

        private ContinousLevelIncreaser continousLevelIncreaser;
        private TaskQueue taskQueue = new TaskQueue();
        private IDeviceChannel deviceChannelController;
        private DeviceController deviceController;
        /// <summary>
        /// Set by SetIsInterrupterFirstSetIntensivity, and consumed by the next intensity change
        /// made in interrupter mode.
        /// </summary>
        private bool isInterrupterFirstSetIntensivity;
        /// <summary>
        /// True for about a second after that first interrupter-mode level was applied. Callers
        /// read it through IsInterrupterFirstSetProcessing.
        /// </summary>
        private bool isInterrupterFirstSetProcessing;
        /// <summary>
        /// None until an ear is chosen. A None speaker also switches the tone off in
        /// ReadingTypeHolder_ReadingTypeModelChanged.
        /// </summary>
        private SpeakerSide speaker = SpeakerSide.None;
        private bool toneSwitch;

        public ManualTonePlayer(AudiogramCursorPositionService audiogramCursorPositionService,
                                DeviceControllerProvider deviceControllerProvider, SettingsService settingsService,
                                ReadingTypeHolderProvider readingTypeHolderProvider)
        {
            // The ramp moves one step per second.
            continousLevelIncreaser = new ContinousLevelIncreaser
                                      {
                                          Interval = 1000,
                                          Step = 5
                                      };
            continousLevelIncreaser.IntensityChanged += AutoIncreaserIntensityChanged;
            this.deviceControllerProvider = deviceControllerProvider;
            // The device is wired at once if it is already available, and again each time the
            // provider raises the event.
            deviceControllerProvider.DeviceControllerAvailable += WireUpDevice;
            if (deviceControllerProvider.IsDeviceControllerAvailable)
            {
                WireUpDevice();
            }

            this.audiogramCursorPositionService = audiogramCursorPositionService;
            if (audiogramCursorPositionService != null)
            {
                // The cursor frequency is truncated to int and only stored; it reaches the device
                // later through SetLastSelectedFrequency.
                audiogramCursorPositionService.FrequencyChanged += newValue => { lastSelectedFrequency = (int)newValue; };
                audiogramCursorPositionService.IntensityChanged += newValue =>
                                                                   {
                                                                       ValidateSpeakerSide();
                                                                       // The level ramps when the tone is on in normal
                                                                       // mode, or when the switch is off in interrupter
                                                                       // mode. Otherwise it jumps to the new value at once.
                                                                       if (toneSwitch ^
                                                                           (settingsService.DevicePresenterMode == PresenterMode.Interrupter))
                                                                       {
                                                                           // The first level set in interrupter mode after
                                                                           // SetIsInterrupterFirstSetIntensivity jumps instead
                                                                           // of ramping. It also marks processing, which clears
                                                                           // about one second later.
                                                                           if (isInterrupterFirstSetIntensivity &&
                                                                               settingsService.DevicePresenterMode ==
                                                                               PresenterMode.Interrupter)
                                                                           {
                                                                               isInterrupterFirstSetIntensivity = false;
                                                                               isInterrupterFirstSetProcessing = true;
                                                                               continousLevelIncreaser.SetIntensity(newValue);
                                                                               FinishInterrupterFirstSetProcessing(false);
                                                                               return;
                                                                           }

                                                                           continousLevelIncreaser.GoToIntensity(newValue);
                                                                           return;
                                                                       }

                                                                       continousLevelIncreaser.SetIntensity(newValue);
                                                                   };
            }

            if (readingTypeHolderProvider != null)
            {
                readingTypeHolder = readingTypeHolderProvider.ToneReadingTypeHolder;
                if (readingTypeHolder != null)
                {
                    readingTypeHolder.ReadingTypeModelChanged += ReadingTypeHolder_ReadingTypeModelChanged;
                }
            }

            this.settingsService = settingsService;
        }

        /// <summary>
        /// With forceOperation the flag clears at once; otherwise it clears about 1000 ms later on
        /// a thread-pool task.
        /// </summary>
        public void FinishInterrupterFirstSetProcessing(bool forceOperation = true)
        {
            if (forceOperation)
            {
                isInterrupterFirstSetProcessing = false;
                return;
            }

            Task.Run(async () =>
                     {
                         await Task.Delay(1000)
                                   .ConfigureAwait(false);
                         isInterrupterFirstSetProcessing = false;
                     });
        }

        public bool IsInterrupterFirstSetProcessing()
        {
            return isInterrupterFirstSetProcessing;
        }

        public void SetIsInterrupterFirstSetIntensivity()
        {
            isInterrupterFirstSetIntensivity = true;
        }

        /// <summary>
        /// Stores the switch, then enqueues the device switch. IsPlayingSound becomes val XOR
        /// interrupter mode, so in interrupter mode a released switch counts as playing. Next the
        /// latest frequency is resent, and when the switch goes off any ramp is stopped with the
        /// level snapped to its target.
        /// </summary>
        public async void SetToneSwitch(bool val)
        {
            toneSwitch = val;
            await taskQueue.EnqueueAsync(ct =>
                                         {
                                             if (CheckIfConnected())
                                             {
                                                 SetLastSelectedFrequency();
                                                 deviceChannelController?.SetToneSwitch(val);
                                                 audiogramCursorPositionService.IsPlayingSound = val ^
                                                     (settingsService.DevicePresenterMode == PresenterMode.Interrupter);
                                             }
                                         })
                           .ConfigureAwait(true);
            await AdjustPostionAfterFastMouseMovement()
                .ConfigureAwait(true);

            if (!val)
            {
                continousLevelIncreaser.Stop();
            }
        }

        /// <summary>
        /// Clears the speaker and turns the tone off on the device, then stops the ramp. The next
        /// intensity change will pick the speaker again through ValidateSpeakerSide.
        /// </summary>
        public async void StopPlayingTone()
        {
            await taskQueue.EnqueueAsync(ct =>
                                         {
                                             if (CheckIfConnected())
                                             {
                                                 SetLastSelectedFrequency();
                                                 speaker = SpeakerSide.None;
                                                 deviceChannelController?.SetOutputSpeaker(SpeakerSide.None);
                                                 deviceChannelController?.SetToneSwitch(false);
                                             }
                                         })
                           .ConfigureAwait(true);
            continousLevelIncreaser.Stop();
        }

        /// <summary>
        /// Stops any ramp in progress and snaps the level to its target.
        /// </summary>
        internal void Reset()
        {
            continousLevelIncreaser.Stop();
        }

        /// <summary>
        /// Resends the selected frequency until the sent and selected values match. Because the
        /// cursor event keeps updating lastSelectedFrequency, the loop repeats if the frequency
        /// moved again meanwhile.
        /// </summary>
        private async Task AdjustPostionAfterFastMouseMovement()
        {
            await taskQueue.EnqueueAsync(ct =>
                                         {
                                             if (CheckIfConnected())
                                             {
                                                 Task.Delay(100);
                                                 while (lastSendFrequency != lastSelectedFrequency)
                                                 {
                                                     deviceChannelController?.SetFrequency(lastSendFrequency = lastSelectedFrequency);
                                                     Task.Delay(100);
                                                 }
                                             }
                                         })
                           .ConfigureAwait(true);
        }

        /// <summary>
        /// Runs on the ramp thread or on whichever thread called SetIntensity. The cursor's played
        /// intensity updates immediately, while the device level is set through the queue.
        /// </summary>
        private async void AutoIncreaserIntensityChanged()
        {
            audiogramCursorPositionService.PlayedIntensity = continousLevelIncreaser.Intensity;
            await taskQueue.EnqueueAsync(ct =>
                                         {
                                             if (CheckIfConnected())
                                             {
                                                 deviceChannelController?.SetOutputLevel((float)continousLevelIncreaser.Intensity);
                                             }
                                         })
                           .ConfigureAwait(true);
        }

        /// <summary>
        /// Every queued device action depends on this check, so commands are dropped while no
        /// controller is wired or connected.
        /// </summary>
        private bool CheckIfConnected()
        {
            return (deviceController != null) && deviceController.IsConnected;
        }

        /// <summary>
        /// The speaker choice is recorded even when the device is disconnected, so the right side
        /// is already known once it connects. Any ear other than left or right maps to None.
        /// </summary>
        private async void ReadingTypeHolder_ReadingTypeModelChanged(object sender, System.EventArgs e)
        {
            await taskQueue.EnqueueAsync(ct =>
                                         {
                                             switch (readingTypeHolder.SelectedEar)
                                             {
                                                 case Ear.Left:
                                                     speaker = SpeakerSide.Left;
                                                     break;
                                                 case Ear.Right:
                                                     speaker = SpeakerSide.Right;
                                                     break;
                                                 default:
                                                     speaker = SpeakerSide.None;
                                                     break;
                                             }

                                             if (CheckIfConnected())
                                             {
                                                 SetLastSelectedFrequency();
                                                 deviceChannelController?.SetOutputSpeaker(speaker);
                                                 if (speaker == SpeakerSide.None)
                                                 {
                                                     deviceChannelController?.SetToneSwitch(false);
                                                 }
                                             }
                                         })
                           .ConfigureAwait(true);
        }

        /// <summary>
        /// Requests control of the device before sending the frequency. It dereferences
        /// deviceController, so it is only called after CheckIfConnected has passed.
        /// </summary>
        private void SetLastSelectedFrequency()
        {
            deviceController.RequestControlIfNecessary();
            while (lastSendFrequency != lastSelectedFrequency)
            {
                deviceChannelController?.SetFrequency(lastSendFrequency = lastSelectedFrequency);
                Task.Delay(100);
            }
        }

        /// <summary>
        /// Runs before each intensity change. It sets and sends the speaker only when none is
        /// chosen yet and the selected ear is left or right, so a level change will not play into
        /// no speaker.
        /// </summary>
        private async void ValidateSpeakerSide()
        {
            if (speaker == SpeakerSide.None && readingTypeHolder != null)
            {
                if (readingTypeHolder.SelectedEar == Ear.Left || readingTypeHolder.SelectedEar == Ear.Right)
                {
                    await taskQueue.EnqueueAsync(ct =>
                                                 {
                                                     switch (readingTypeHolder.SelectedEar)
                                                     {
                                                         case Ear.Left:
                                                             speaker = SpeakerSide.Left;
                                                             break;
                                                         case Ear.Right:
                                                             speaker = SpeakerSide.Right;
                                                             break;
                                                     }

                                                     if (CheckIfConnected())
                                                     {
                                                         SetLastSelectedFrequency();
                                                         deviceChannelController?.SetOutputSpeaker(speaker);
                                                     }
                                                 })
                                   .ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Only the first channel of the controller is used, and each availability event replaces
        /// the controller and channel held here.
        /// </summary>
        private void WireUpDevice()
        {
            deviceController = deviceControllerProvider.GetDeviceController(Models.DeviceControllersIds.ManualController);
            deviceChannelController = deviceController.Channels[0];
        }
    }
}
