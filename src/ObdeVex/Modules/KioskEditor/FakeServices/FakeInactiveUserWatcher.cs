/*
 * Implements IInactiveUserWatcher with empty methods: starting, restarting and stopping do
 * nothing, and this class never raises UserInactive.
 */
using ObdeVex.Modules.Kiosk.Tools;
using System;

namespace ObdeVex.Modules.KioskEditor.FakeServices
{
	class FakeInactiveUserWatcher : IInactiveUserWatcher
	{
		public event EventHandler UserInactive;

		public void StartWatcherCustomTimeLimit(TimeSpan timeLimit) { }

		public void RestartWatcher()  { }

		public void StopWatcher() { }
	}
}
