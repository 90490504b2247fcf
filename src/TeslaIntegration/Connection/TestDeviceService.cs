/*
 * Keeps one test device connected in the background and reports when it comes online. The
 * constructor picks an emulator factory or a hardware factory from the command-line arguments. It
 * then starts a background thread that asks the factory for device ids once a second and connects
 * to the first id that yields a device. The device's connection-changed event drives the rest: a
 * disconnect restarts the polling thread, and a connect raises DeviceConnected. On suspend the
 * device and factory are torn down, and on resume the factory and thread are rebuilt.
 */
using System;
using System.Linq;
using System.Threading;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Microsoft.Win32;
using Prism.Events;
using TeslaIntegration.Interfaces;
using TeslaIntegration.TeslaEmulator;
using TeslaIntegration.TeslaHardware;

namespace TeslaIntegration.Connection
{
    public class TestDeviceService : IDisposable
    {
        /// <summary>
        /// The current device, or null. The watcher thread writes it, and GetDevice and the event
        /// handlers read it.
        /// </summary>
        private IDevice device;
        private IDeviceFactory deviceFactory;
        private bool disposedValue;
        private readonly IApplicationArgumentsService applicationArgumentsService;
        private ILogger logger;
        /// <summary>
        /// A finished thread cannot be started again, so each restart assigns a new Thread to this
        /// field.
        /// </summary>
        private Thread watcher;

        public TestDeviceService(IApplicationArgumentsService applicationArgumentsService, ILogger logger, IEventAggregator eventAggregator)
        {
            if (eventAggregator != null)
            {
                // On application exit, before disposal, every channel's tone switch is turned off.
                eventAggregator.GetEvent<OnAppExitBeforeDisposing>().Subscribe(SilenceDevice);
            }
            this.applicationArgumentsService = applicationArgumentsService;
            this.logger = logger;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            CreateDeviceFactory();
            watcher = new Thread(Watcher)
            {
                IsBackground = true
            };
            watcher.Start();
        }

        private void CreateDeviceFactory()
        {
            var args = applicationArgumentsService.Arguments;
            // The match ignores case and looks for a substring, so "--Emulator" and "useemulator"
            // both select the emulator.
            if (args.Length > 0 && args.Any(a => a.ToLowerInvariant().Contains("emulator")))
            {
                logger.Log(LogType.Info, "TestDeviceService -> Use TeslaEmulatorFactory");
                deviceFactory = new TeslaEmulatorFactory();
            }
            else
            {
                logger.Log(LogType.Info, "TestDeviceService -> Use TeslaFactory (looking for real hardware)");
                deviceFactory = new TeslaFactory();
            }
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case PowerModes.Resume:
                    // Suspend disposed the previous factory, so a fresh one is needed before
                    // polling resumes.
                    CreateDeviceFactory();
                    if (!watcher.IsAlive)
                    {
                        watcher = new Thread(Watcher)
                        {
                            IsBackground = true
                        };
                        watcher.Start();
                    }
                    break;

                case PowerModes.Suspend:
                    // Silencing comes first because SilenceDevice acts only on a device that is
                    // still connected.
                    SilenceDevice();
                    if (device != null)
                    {
                        // Detaching first stops a connection change during teardown from reaching
                        // the handler, which could otherwise start a new watcher.
                        device.IsConnectedChanged -= Device_IsConnectedChanged;
                    }
                    // Polling must end before the factory it uses is disposed below.
                    watcher.Abort();
                    watcher.Join();

                    (device as IDisposable)?.Dispose();
                    (deviceFactory as IDisposable)?.Dispose();

                    // Clearing the field lets the resumed watcher search again and keeps GetDevice
                    // from returning the disposed device.
                    device = null;
                    break;
            }
        }

        public event EventHandler DeviceConnected;

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        /// <summary>
        /// Returns null until a device has been found, and again after a suspend.
        /// </summary>
        public virtual IDevice GetDevice()
        {
            return device;
        }

        protected virtual void Dispose(bool disposing)
        {
            logger.Log(LogType.Info, "TestDeviceService ->  Dispose ");
            // This sits outside the disposedValue guard, so the microphone is switched off on
            // every call, including repeated ones.
            if (device != null)
            {
                device.SetMicEnable(false);
            }

            // The guard makes the resource release below run only once.
            if (!disposedValue)
            {

                if (disposing)
                {
                    SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;

                    (deviceFactory as IDisposable)?.Dispose();
                    (device as IDisposable)?.Dispose();
                    watcher?.Abort();

                }

                disposedValue = true;
            }
        }

        private void Device_IsConnectedChanged()
        {
            logger.Log(LogType.Info, "TestDeviceService -> Device connection status changed. Now it is: " + device.IsConnected);
            // If the device is disconnected and no watcher is running, polling restarts; if it is
            // connected, subscribers are notified. A disconnect while a watcher is still alive
            // does nothing.
            if (!device.IsConnected && !watcher.IsAlive)
            {
                watcher = new Thread(Watcher)
                {
                    IsBackground = true
                };
                watcher.Start();
            }
            else if (device.IsConnected)
            {
                OnDeviceConnected();
            }
        }
        private void OnDeviceConnected()
        {
            DeviceConnected?.Invoke(this, EventArgs.Empty);
        }

        private void SilenceDevice()
        {
            // Does nothing when there is no device, no channel list, or no connection.
            if (device != null && device.Channels != null && device.IsConnected)
            {
                foreach (var ch in device.Channels)
                {
                    ch.SetToneSwitch(false);
                }
            }
        }

        private void Watcher()
        {
            logger.Log(LogType.Info, "TestDeviceService -> Start device watcher.");
            // The loop ends only when a connected device is held. If ConnectToDevice returns a
            // device that is not yet connected, polling continues.
            while (device == null || !device.IsConnected)
            {
                var ids = deviceFactory.GetConnectedDevicesIds();
                if (ids != null && ids.Length > 0)
                {
                    logger.Logformat(LogType.Info, "TestDeviceService -> Found {0} device ids.", ids.Length);
                    foreach (var id in ids)
                    {
                        // Detaches the handler from the previous device before it is replaced.
                        if (device != null)
                        {
                            device.IsConnectedChanged -= Device_IsConnectedChanged;
                        }
                        var dis = device;
                        device = deviceFactory.ConnectToDevice(id);
                        // The old device is disposed only when the factory returned a different
                        // object, so a reused instance stays usable.
                        if (dis != device)
                        {
                            (dis as IDisposable)?.Dispose();
                        }
                        if (device != null)
                        {
                            logger.Logformat(LogType.Info, "TestDeviceService -> Connected to device no {0}", id);
                            device.IsConnectedChanged += Device_IsConnectedChanged;
                            // Reports the current state at once: it raises DeviceConnected if the
                            // device is already connected.
                            Device_IsConnectedChanged();
                            // Only the first id that yields a device is used, and the remaining
                            // ids are skipped.
                            break;
                        }
                        else
                        {
                            logger.Logformat(LogType.Info, "TestDeviceService -> Can't connect to device no {0}", id);
                        }
                    }
                }
                // Waits one second between polls, including after a connect whose device is not
                // yet reporting connected.
                Thread.Sleep(1000);
            }
        }
    }
}
