/*
 * Runs the external Loadit.exe from the application's base directory and brings its windows
 * forward. Each async method checks the path and creates the directory on the caller's thread,
 * then enqueues a job on a shared, lazily created TaskQueue. That job starts the tool with letter
 * arguments and a working directory, stores the process in a static field and waits for it to
 * exit. The launch method then moves the tool's temp file to the requested path, and the window
 * methods use the stored process or fixed window titles.
 */
using ObdeVex.Common.Tools;

using System;
using System.IO;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Bralera.Hardware.Common.LoadItWrapper
{
    /// <summary>
    /// Each value is the character code of the letter in its comment, so 83 is 'S' and 66 is 'B';
    /// the launch methods below pass these letters as literal strings.
    /// </summary>
    public enum LoaditArguments
    {
        // P
        Default = 80,
        // Q
        LoadAttached = 81,
        // R
        Unsent = 82,
        // S
        StartTest = 83,
        // U
        StartTestObsolete = 85,
        // W
        InstrumentData = 87,
        // X
        SendBlock = 88,
        // B
        IgnorePreviousData = 66,
        // V
        SiNTool = 86
    }

    public static class LoadItInvoker
    {
        private static TaskQueue taskQueue;
        /// <summary>
        /// Double-checked locking creates the queue once on first use. The outer null check skips
        /// the lock after creation, and the inner one stops two threads that both saw null from
        /// each making a queue.
        /// </summary>
        private static TaskQueue TaskQueue
        {
            get
            {
                if (taskQueue == null)
                {
                    lock (lockObject)
                    {
                        if (taskQueue == null)
                            taskQueue = new TaskQueue();
                    }
                }
                return taskQueue;
            }

        }
        private static object lockObject = new object();
        /// <summary>
        /// Each job writes the last started tool process here, and TryBringLoadItToFront reads it
        /// from other threads; it stays non-null after the process is disposed.
        /// </summary>
        private static Process process;

        public static async Task<bool> TryLaunchAutomaticAudiometerAsync(string resultsFileFullPath)
        {
            if (string.IsNullOrEmpty(resultsFileFullPath))
                throw new ArgumentException("resultsFileFullPath must be valid path to file");

            // The results file is named only at the end; the tool works in the results file's
            // folder, which is created here if it is missing.
            var directory = System.IO.Path.GetDirectoryName(resultsFileFullPath);
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            var productResultsFileName = System.IO.Path.GetFileName(resultsFileFullPath);

            return await TaskQueue.EnqueueAsync<bool>(ct =>
            {
                ProcessStartInfo startInformation = new ProcessStartInfo();
                // "S B" is the StartTest letter followed by the IgnorePreviousData letter.
                startInformation.Arguments = "S B";
                if (!string.IsNullOrEmpty(directory))
                    startInformation.WorkingDirectory = directory;
                startInformation.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Loadit.exe");
                // The tool leaves its output as Ampdata.tmp in the working directory. A result
                // counts only if that file exists after the tool exits.
                var tempFilePath = Path.Combine(directory, "Ampdata.tmp");

                // Kept in the static field so TryBringLoadItToFront can find the tool's windows
                // while it runs. The process is disposed when the block exits, after which its Id
                // throws InvalidOperationException, which the window methods catch.
                using (process = Process.Start(startInformation))
                    process.WaitForExit();

                if (File.Exists(tempFilePath))
                {
                    // File.Move throws if the destination exists, so an older results file is
                    // deleted first and replaced.
                    if (File.Exists(resultsFileFullPath))
                        File.Delete(resultsFileFullPath);

                    File.Move(tempFilePath, resultsFileFullPath);
                    return true;
                }
                // False means the tool exited without writing Ampdata.tmp, for example because no
                // test completed.
                return false;
            });
        }

        public static async Task DownloadUnsentTestAsync(string downloadDirectory)
        {
            if (string.IsNullOrEmpty(downloadDirectory))
                throw new ArgumentException("downloadDirectory must be valid directory");

            if (!Directory.Exists(downloadDirectory))
                Directory.CreateDirectory(downloadDirectory);


            await TaskQueue.EnqueueAsync(ct =>
            {
                ProcessStartInfo startInformation = new ProcessStartInfo();
                // "R" is the Unsent letter; the tool writes any downloads into the working
                // directory.
                startInformation.Arguments = "R  ";
                startInformation.WorkingDirectory = downloadDirectory;
                startInformation.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Loadit.exe");

                using (var loaditProcess = Process.Start(startInformation))
                {
                    // The field is set only after Process.Start returns, so until then it may
                    // still hold the previous, disposed process.
                    process = loaditProcess;
                    process.WaitForExit();
                }
            });
        }

        public static async Task DownloadAllTestsAsync(string downloadDirectory)
        {
            if (string.IsNullOrEmpty(downloadDirectory))
                throw new ArgumentException("downloadDirectory must be valid directory");

            if (!Directory.Exists(downloadDirectory))
                Directory.CreateDirectory(downloadDirectory);


            await TaskQueue.EnqueueAsync(ct =>
            {
                ProcessStartInfo startInformation = new ProcessStartInfo();
                // "P" is the Default letter; apart from that, this job runs the same way as
                // DownloadUnsentTestAsync.
                startInformation.Arguments = "P  ";
                startInformation.WorkingDirectory = downloadDirectory;
                startInformation.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Loadit.exe");

                using (var loaditProcess = Process.Start(startInformation))
                {
                    process = loaditProcess;
                    process.WaitForExit();
                }
            });
        }

        /// <summary>
        /// Returns false when no process was ever started, or when reading Id on a disposed process
        /// throws. Otherwise the result is the AND of every focus and centre call, so one failing
        /// window gives false, and zero windows gives true.
        /// </summary>
        public static bool TryBringLoadItToFront(int centerX, int centerY)
        {
            try
            {
                if (process == null)
                    return false;

                var result = true;
                foreach (var handle in WindowsTools.EnumerateProcessWindowHandles(process.Id))
                {
                    result &= WindowsTools.SetForegroundWindow(handle);
                    result &= WindowsTools.CenterOnPoint(handle, centerX, centerY);
                }
                return result;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Brings two fixed window titles forward and centres them. Only ObjectDisposedException is
        /// caught, so other exceptions from WindowsTools reach the caller.
        /// </summary>
        public static bool TryBringAutoTestWindowToFront(int centerX, int centerY)
        {
            try
            {
                WindowsTools.BringToFront("Bralera Otosure");
                WindowsTools.CenterOnPoint("Bralera Otosure", centerX, centerY);
                WindowsTools.BringToFront("Bralera PC850");
                WindowsTools.CenterOnPoint("Bralera PC850", centerX, centerY);
                return true;
            }
            catch(ObjectDisposedException)
            {
                return false;
            }
        }




    }
}
