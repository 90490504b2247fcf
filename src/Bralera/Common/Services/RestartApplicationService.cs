using System.Diagnostics;
using System.IO;
using System.Windows;
using Bralera.Common.Services.Abstracts;

namespace Bralera.Common.Services
{
	/// <summary>
	/// Restarts the WPF program: starts a new instance from its file, then shuts this one down on the
	/// user-interface thread.
	/// </summary>
	public class RestartApplicationService : IRestartApplicationService
	{
		public void RestartApplication(string moduleName, string location)
		{
			Process.Start(new ProcessStartInfo(location) { WorkingDirectory = Path.GetDirectoryName(location) });
			Application.Current.Dispatcher.Invoke(() => Application.Current.Shutdown());
		}
	}
}
