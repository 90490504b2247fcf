using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObdeVex.Modules.Common.Properties;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// Checks the update server for a newer version of the program and installs it. The server
    /// (the setting <see cref="Settings.UpdaterUrl"/>) serves an update descriptor
    /// <c>&lt;item&gt;&lt;version&gt;2.1.0.0&lt;/version&gt;&lt;url&gt;installer&lt;/url&gt;&lt;/item&gt;</c>.
    /// </summary>
    public class ApplicationUpdaterService
    {
        private readonly Version installedVersion;

        public ApplicationUpdaterService(Version installedVersion)
        {
            this.installedVersion = installedVersion;
        }

        /// <summary>
        /// Raised when a check has finished, on the thread that ran it.
        /// </summary>
        public event EventHandler UpdateChecked;

        /// <summary>
        /// The result of the last check; before any check: no update and no error.
        /// </summary>
        public UpdateCheckResult UpdateArgs { get; private set; } = new UpdateCheckResult();

        public string GetInstalledVersion()
        {
            return installedVersion?.ToString();
        }

        /// <summary>
        /// Starts a check in the background; its result is in <see cref="UpdateArgs"/> when
        /// <see cref="UpdateChecked"/> is raised. A failed check keeps its error in
        /// <see cref="UpdateCheckResult.Error"/>; when <paramref name="reportErrors"/> is false the
        /// caller shows it, and this service shows nothing in either case.
        /// </summary>
        public void StartCheckForUpdate(bool reportErrors)
        {
            Task.Run(() =>
            {
                UpdateArgs = CheckForUpdate(Settings.Default.UpdaterUrl);
                UpdateChecked?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Downloads the installer of the update found by the last check, starts it and closes the
        /// program; false (with the error in <see cref="UpdateArgs"/>) when there is no update or the
        /// download or start fails.
        /// </summary>
        public bool TryDownloadUpdateAndCloseApp()
        {
            if (!UpdateArgs.IsUpdateAvailable || UpdateArgs.DownloadUrl == null)
            {
                return false;
            }

            try
            {
                string installerPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(UpdateArgs.DownloadUrl.LocalPath));
                using (var client = new WebClient())
                {
                    client.DownloadFile(UpdateArgs.DownloadUrl, installerPath);
                }

                Process.Start(installerPath);
            }
            catch (Exception e)
            {
                UpdateArgs = new UpdateCheckResult { CurrentVersion = UpdateArgs.CurrentVersion, Error = e };
                UpdateChecked?.Invoke(this, EventArgs.Empty);
                return false;
            }

            CloseApp();
            return true;
        }

        private static void CloseApp()
        {
            System.Windows.Application.Current?.Dispatcher.Invoke(() => System.Windows.Application.Current.Shutdown());
        }

        private UpdateCheckResult CheckForUpdate(string updaterUrl)
        {
            try
            {
                string descriptor;
                using (var client = new WebClient())
                {
                    descriptor = client.DownloadString(updaterUrl);
                }

                XElement item = XDocument.Parse(descriptor).Root;
                var offeredVersion = new Version(((string)item.Element("version")).Trim());
                string url = (string)item.Element("url");

                return new UpdateCheckResult
                {
                    CurrentVersion = offeredVersion.ToString(),
                    IsUpdateAvailable = installedVersion == null || offeredVersion > installedVersion,
                    DownloadUrl = string.IsNullOrWhiteSpace(url) ? null : new Uri(new Uri(updaterUrl), url.Trim())
                };
            }
            catch (Exception e)
            {
                return new UpdateCheckResult { Error = e };
            }
        }

        /// <summary>
        /// What a check found: the version the server offers, whether it is newer than the
        /// installed one, the installer, or the error that ended the check.
        /// </summary>
        public class UpdateCheckResult
        {
            public string CurrentVersion { get; set; }

            public Uri DownloadUrl { get; set; }

            public Exception Error { get; set; }

            public bool IsUpdateAvailable { get; set; }
        }
    }
}
