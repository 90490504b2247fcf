/*
 * Tests the shared TeslaRig from the outside. They check the identity and headphone range that its
 * device reports, and that channel controllers reach rig.StandIn only while they hold control. On
 * taking control, a controller replays its own settings. Unplugging the device is reported, and
 * the service connects again when it is back. Device changes arrive asynchronously, so assertions
 * poll through WaitUntil instead of reading once.
 */
using System;
using System.Linq;
using System.Threading;
using TeslaIntegration.Connection;
using TeslaIntegration.DeviceController;
using TeslaIntegration.Interfaces;
using Xunit;

namespace ObdeVex.Tests
{
    // The emulator client logs to the logging test's "File" logger.
    [Collection("File logger")]
    public class Part047TeslaTests
    {
        /// <summary>
        /// Polls up to 200 times with 25 ms sleeps, about 5 seconds in all. It then checks the
        /// condition once more, so a change during the last sleep still counts.
        /// </summary>
        private static bool WaitUntil(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(25);
            }
            return condition();
        }

        [Fact]
        public void TheEmulatorArgumentConnectsTheDeviceServiceToTheStandIn()
        {
            TeslaRig rig = TeslaRig.Instance;

            Assert.True(rig.Device.IsConnected);
            Assert.Equal(4711UL, rig.Device.GetSerialNo());
            Assert.Equal(2, rig.Device.GetChannelsCount());
            Assert.Equal(DateTime.Today, rig.Device.GetCalibrationDate());

            // Maps frequencies in Hz to levels. Only three of the 11 entries are checked here.
            var range = HeadphonesRangeProvider.GetRange(rig.Device.Channels[0]);
            Assert.Equal(11, range.Count);
            Assert.Equal(90, range[125]);
            Assert.Equal(120, range[1000]);
            Assert.Equal(100, range[8000]);
        }

        [Fact]
        public void ControllersSetAndReadChannelStateThroughTheDeviceAndHandOverControl()
        {
            TeslaRig rig = TeslaRig.Instance;
            // An empty configurator array means the controllers are built with no extra
            // configuration.
            var provider = new DeviceControllerProvider(rig.DeviceService, new IDeviceControllerConfigurator[0]);

            DeviceController audiometer = provider.GetDeviceController("audiometer");
            Assert.True(audiometer.HasControl);
            var channel = (DeviceChannelController)audiometer.Channels[0];

            channel.PlayTone(2000, 45.5f, SpeakerSide.Right);
            // Settings reach rig.StandIn asynchronously, so this waits for toneSwitch before
            // reading the other settings.
            Assert.True(WaitUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "On"));
            Assert.Equal("2000", rig.StandIn.GetChannelSetting(0, "frequency"));
            Assert.Equal("Right", rig.StandIn.GetChannelSetting(0, "speakerSide"));
            Assert.Equal("PureTone", rig.StandIn.GetChannelSetting(0, "stimuliType"));
            // The 45.5 level comes back from the controller itself, so no wait is needed.
            Assert.Equal(45.5f, channel.GetOutputLevel());
            // The simulated patient hears 2000 Hz on the right from 40 dB.
            Assert.True(WaitUntil(() => audiometer.IsPatientButtonPressed));

            DeviceController kiosk = provider.GetDeviceController("kiosk");
            Assert.False(kiosk.HasControl);
            var kioskChannel = (DeviceChannelController)kiosk.Channels[0];
            // The kiosk has no control, so this frequency must not reach the device. After 100 ms
            // the device still reports the audiometer's 2000.
            kioskChannel.SetFrequency(500);
            Thread.Sleep(100);
            Assert.Equal("2000", rig.StandIn.GetChannelSetting(0, "frequency"));

            // Taking control here removes it from the audiometer.
            Assert.True(kiosk.RequestControlIfNecessary());
            Assert.False(audiometer.HasControl);
            // Taking control replays the kiosk's own settings: its frequency, its tone switched off.
            Assert.True(WaitUntil(() => rig.StandIn.GetChannelSetting(0, "frequency") == "500"));
            Assert.True(WaitUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "Off"));
            Assert.True(WaitUntil(() => !rig.Device.IsPatientButtonPressed));
            // The audiometer keeps its local frequency of 2000 after losing control, ready to be
            // replayed if it takes control back.
            Assert.Equal(2000, channel.GetLocalFrequency());
        }

        [Fact]
        public void ALostDeviceIsReportedAndTheServiceConnectsAgainWhenItIsBack()
        {
            TeslaRig rig = TeslaRig.Instance;
            var notifier = new DeviceIsConnectedChangedNotifier(rig.DeviceService);
            int readyChanges = 0;
            notifier.IsDeviceReadyChanged += () => Interlocked.Increment(ref readyChanges);
            int connectedEvents = 0;
            EventHandler onConnected = (sender, e) => Interlocked.Increment(ref connectedEvents);
            rig.DeviceService.DeviceConnected += onConnected;
            try
            {
                // The callback runs while the device is unplugged. The assertions after Replug run
                // once it is plugged back in.
                rig.Replug(() =>
                {
                    Assert.False(notifier.IsDeviceConnected);
                    Assert.True(WaitUntil(() => readyChanges >= 1));
                });

                Assert.True(notifier.IsDeviceConnected);
                Assert.True(WaitUntil(() => connectedEvents >= 1));
                Assert.Equal(4711UL, rig.Device.GetSerialNo());
            }
            finally
            {
                // Unsubscribes so that the shared service keeps no handler from this test once it
                // ends.
                rig.DeviceService.DeviceConnected -= onConnected;
            }
        }
    }
}
