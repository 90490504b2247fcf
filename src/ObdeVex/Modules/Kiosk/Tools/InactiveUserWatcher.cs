using System;
using System.Windows.Input;
using System.Windows.Threading;
using ObdeVex.Modules.Kiosk.Services.Abstract;

namespace ObdeVex.Modules.Kiosk.Tools
{
    /// <summary>
    /// Raises UserInactive on the UI thread when no keyboard, mouse or touch input came for the
    /// kiosk's reset time (IAppSettingsService.ResetTime, in seconds; 0 turns the watcher off). It
    /// starts stopped: the start screen stops it and leaving the start screen restarts it.
    /// </summary>
    public class InactiveUserWatcher : IInactiveUserWatcher
    {
        private readonly IAppSettingsService appSettingsService;
        private readonly DispatcherTimer timer;
        private bool watching;

        public InactiveUserWatcher(IAppSettingsService appSettingsService)
        {
            this.appSettingsService = appSettingsService;
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
            InputManager.Current.PreProcessInput += InputManager_PreProcessInput;
            appSettingsService.AppSettingsChanged += AppSettingsService_AppSettingsChanged;
        }

        public event EventHandler UserInactive;

        public void RestartWatcher()
        {
            watching = true;
            StartTimer();
        }

        public void StopWatcher()
        {
            watching = false;
            timer.Stop();
        }

        private void AppSettingsService_AppSettingsChanged(object sender, EventArgs e)
        {
            if (watching)
            {
                StartTimer();
            }
        }

        /// <summary>
        /// Any input while watching counts the reset time again from the start.
        /// </summary>
        private void InputManager_PreProcessInput(object sender, PreProcessInputEventArgs e)
        {
            if (watching)
            {
                StartTimer();
            }
        }

        private void StartTimer()
        {
            timer.Stop();
            if (appSettingsService.ResetTime > 0)
            {
                timer.Interval = TimeSpan.FromSeconds(appSettingsService.ResetTime);
                timer.Start();
            }
        }

        /// <summary>
        /// Raised once per inactive period; the watcher waits for the next restart or input.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            UserInactive?.Invoke(this, EventArgs.Empty);
        }
    }
}
