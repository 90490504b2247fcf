/*
 * Tests LoadItInvoker's two tool paths. The tool's output for each test comes from the file named
 * by the LOADIT_STANDIN_RESULT environment variable. A test points the variable at a fresh
 * temporary file, runs the invoker, then clears the variable in a finally block. Environment
 * variables are process-wide, so a leftover value would leak into the test that expects no result
 * at all.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Bralera.Hardware.Common.LoadItWrapper;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// LoadItInvoker starts Loadit.exe from the program folder; the tests run the stand-in
    /// (stubs/Loadit), which delivers the file named by LOADIT_STANDIN_RESULT as the audiometer's
    /// result.
    /// </summary>
    public class Part022LoadItTests
    {
        private const string ResultVariable = "LOADIT_STANDIN_RESULT";

        /// <summary>
        /// Only builds a unique path under the temp folder and creates nothing, so each test
        /// decides for itself whether the folder exists beforehand.
        /// </summary>
        private static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        /// <summary>
        /// Writes the content to a new temporary file and returns its path, which becomes the
        /// environment variable's value.
        /// </summary>
        private static string AudiometerResult(string content)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public async Task AutomaticTestReplacesTheResultFileWithLoaditsOutput()
        {
            string resultsFile = Path.Combine(NewFolder(), "temp.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(resultsFile));
            // The older content lets the assertion below prove the file was overwritten rather
            // than merely created.
            File.WriteAllText(resultsFile, "an older test");
            Environment.SetEnvironmentVariable(ResultVariable, AudiometerResult("the new test"));
            try
            {
                Assert.True(await LoadItInvoker.TryLaunchAutomaticAudiometerAsync(resultsFile));
            }
            finally
            {
                Environment.SetEnvironmentVariable(ResultVariable, null);
            }

            Assert.Equal("the new test", File.ReadAllText(resultsFile));
            // After the automatic test no Ampdata.tmp remains beside the results file, whereas the
            // download test finds one in its folder.
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(resultsFile), "Ampdata.tmp")));
            // The tool has exited: there are no windows to raise.
            Assert.False(LoadItInvoker.TryBringLoadItToFront(100, 100));
            // The auto-test window call is still expected to report true.
            Assert.True(LoadItInvoker.TryBringAutoTestWindowToFront(100, 100));
        }

        [Fact]
        public async Task AutomaticTestWithoutAResultReportsFailure()
        {
            string resultsFile = Path.Combine(NewFolder(), "temp.dat");

            // With the variable unset the launch reports false. The results file's folder has
            // still been created, and no results file has been written.
            Assert.False(await LoadItInvoker.TryLaunchAutomaticAudiometerAsync(resultsFile));
            Assert.True(Directory.Exists(Path.GetDirectoryName(resultsFile)));
            Assert.False(File.Exists(resultsFile));
            // An empty path is rejected with ArgumentException instead of a false result.
            await Assert.ThrowsAsync<ArgumentException>(() => LoadItInvoker.TryLaunchAutomaticAudiometerAsync(""));
        }

        [Fact]
        public async Task DownloadRunsLoaditInTheFolder()
        {
            string folder = NewFolder();
            Environment.SetEnvironmentVariable(ResultVariable, AudiometerResult("stored tests"));
            try
            {
                // The folder from NewFolder does not exist before this call.
                await LoadItInvoker.DownloadUnsentTestAsync(folder);
            }
            finally
            {
                Environment.SetEnvironmentVariable(ResultVariable, null);
            }

            // The download leaves the tool's output as Ampdata.tmp inside the given folder.
            Assert.Equal("stored tests", File.ReadAllText(Path.Combine(folder, "Ampdata.tmp")));
        }
    }
}
