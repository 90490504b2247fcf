using System;
using System.Threading;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using TeslaEmulator;
using TeslaIntegration.Connection;
using TeslaIntegration.Interfaces;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The Tesla audiometer stand-in with a simulated patient, and the program's device service
    /// started with the "emulator" argument and connected to it. One for all tests: the pipe names
    /// are fixed, so one emulator client runs at a time.
    /// </summary>
    internal class TeslaRig
    {
        private static readonly Lazy<TeslaRig> instance = new Lazy<TeslaRig>(() => new TeslaRig());

        private TeslaRig()
        {
            // The pipe's messages and the patient's answers are handed on by pool threads; enough
            // of them keep the answers in time while other tests block theirs.
            ThreadPool.SetMinThreads(32, 32);
            StandIn = NewStandIn();
            StandIn.Start();
            DeviceService = new TestDeviceService(new ApplicationArgumentsService(new[] { "-emulator" }), new Logger("File"), null);
            WaitForConnection(true);
        }

        public static TeslaRig Instance => instance.Value;

        public TeslaEmulatorStandIn StandIn { get; private set; }

        public TestDeviceService DeviceService { get; }

        public IDevice Device => DeviceService.GetDevice();

        /// <summary>
        /// The patient hears 1000 Hz from 25 dB and 2000 Hz from 40 dB on the right, 1000 Hz from
        /// 35 dB and 2000 Hz from 50 dB on the left, and nothing else.
        /// </summary>
        public static TeslaEmulatorStandIn NewStandIn()
        {
            var standIn = new TeslaEmulatorStandIn { ReactionTime = 10, NoiseInterval = 100, RoomNoise = 30, SerialNumber = 4711 };
            standIn.SetHearingThreshold("Right", 1000, 25);
            standIn.SetHearingThreshold("Right", 2000, 40);
            standIn.SetHearingThreshold("Left", 1000, 35);
            standIn.SetHearingThreshold("Left", 2000, 50);
            return standIn;
        }

        /// <summary>
        /// Unplugs the stand-in and plugs in a new one.
        /// </summary>
        public void Replug(Action whileUnplugged = null)
        {
            StandIn.Stop();
            try
            {
                WaitForConnection(false);
                whileUnplugged?.Invoke();
            }
            finally
            {
                StandIn = NewStandIn();
                StandIn.Start();
                WaitForConnection(true);
            }
        }

        public bool WaitForConnection(bool connected)
        {
            for (int i = 0; i < 300; i++)
            {
                if ((Device?.IsConnected == true) == connected)
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            return false;
        }
    }
}
