/*
 * Raises UserInactive after inactivity, and can be stopped or restarted.
 */
using System;

namespace ObdeVex.Modules.Kiosk.Tools
{
    public interface IInactiveUserWatcher
    {
        event EventHandler UserInactive;
        void StopWatcher();
        void RestartWatcher();
    }
}
