/*
 * Runs one audiometer test as a series of modal dialogs. Run creates a controller from the
 * previous test, asks for parameters through the options dialog, starts a computer or manual test,
 * and shows the test window. A restart request from the controller repeats the parameter step and
 * restarts the test in the same window. The chosen request is saved to settings so the next dialog
 * opens with it, and the controller is disposed whenever Run exits.
 */
using System;
using System.Windows;
using Bralera.Hardware.Audiometer;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Properties;
using ObdeVex.Modules.Audiometer.Tests.Audiometer;
using System.Reflection;
using log4net;
using ObdeVex.Common.Tools;

namespace ObdeVex.Tests.Audiometer

{
    public class RunAudiometerTest : IDisposable
    {
        #region Fields
        /// <summary>
        /// Owns the USB and Wi-Fi connections offered by the options dialog; it is disposed only in
        /// Dispose, not at the end of Run.
        /// </summary>
        private ConnectionManager connectionManager = new ConnectionManager();
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Both are filled from the connected device in Run, after the parameter dialog.
        /// </summary>
        public DateTime Calibration;
        public string SerialNumber;
        private AudiometerTestUI testUI;
        private PC850Controller tm;
        #endregion

        #region Properties
        // The previous test - if null, do not supply it
        public AudiometryTest Previous { get; set; }
        #endregion

        #region Public Methods
        // Brings up the test options and then runs it.
        public AudiometryTest Run()
        {
            TestRequest tr;
            ObdeVex.Modules.Audiometer.Properties.Settings settings;
            try
            {
                tm = new PC850Controller(this.Previous);
                // Subscribed before the first test starts, so a restart asked for while the test
                // window is open reaches this object.
                tm.OnRequestRestart += TmOnOnRequestRestart;
                tr = GetTestParameters();
                // Null means the options dialog was cancelled.
                if (tr == null)
                {
                    return null;
                }
                testUI = new AudiometerTestUI();

                settings = ObdeVex.Modules.Audiometer.Properties.Settings.Default;

                SerialNumber = tm.pc850.SerialNumber.ToString() ?? "";
                Calibration = tm.pc850.CalibrationDate;
                if (SetupForTest(tr) == null)
                {
                    return null;
                }
                // The setting is stored as a string and compared with the enum member's name.
                testUI.LeftEarOnLeft = settings.AudiogramLayout == ObdeVex.Modules.Audiometer.ViewModels.AudiogramLayout.LeftEarOnLeftSide.ToString();
                testUI.Owner = Application.Current.MainWindow;

                if (testUI.ShowDialog() == false)
                {
                    return null;
                }
                return tm.CurrentTest;
            }
            catch (USBException)
            {
                // A USB failure gets a message box, while other exceptions are only logged; both
                // end Run with null.
                MessageBox.Show("Could not connect to audiometer. Please ensure it is connected to the USB port.");
                return null;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return null;
            }
            finally
            {
                // Runs on every exit path, including a finished test, so the controller is
                // disposed before Run returns.
                tm?.Dispose();
            }
        }

        // Called by Run or when the test is restarted
        private TestRequest SetupForTest(TestRequest testRequest)
        {
            if (testRequest is ComputerTestRequestBase)
            {
                // Every computer request kind goes here; any other type is cast to
                // ManualTestRequest and throws InvalidCastException if it is not one.
                tm.StartComputerTest((ComputerTestRequestBase)testRequest);
            }
            else
            {
                tm.StartManualTest((ManualTestRequest)testRequest);
            }
            // The UI is updated after the test starts, so on a restart the same window picks up
            // the new controller state and request.
            testUI.TestManager = tm;
            testUI.TestRequest = testRequest;
            return testRequest;
        }

        // Called when the test is restarted
        private void TmOnOnRequestRestart(PC850Controller testManager)
        {
            TestRequest tr = GetTestParameters();
            if (tr == null)
            {
                // A cancelled restart leaves the running test and the UI untouched.
                return;
            }
            SetupForTest(tr);
        }

        // Brings up the UI to get the parameters for the test
        private TestRequest GetTestParameters()
        {
            AudiometerTestOptionsDialog parmDialog;
            // Pop up the window with the connections - any type makes sense
            if (tm.pc850 == null)
            {
                // The dialog gets the controller's current connection, or null when the controller
                // has none.
                parmDialog = new AudiometerTestOptionsDialog(connectionManager, null);
            }
            else
            {
                parmDialog = new AudiometerTestOptionsDialog(connectionManager, tm.pc850.Connection);
            }

            // Pass defaults
            if (Settings.Default.LastComputerTest != null)
            {
                // Defaults come from the last computer test first, then the manual test, then the
                // single-frequency test.
                parmDialog.Parameters = Settings.Default.LastComputerTest;
            }
            else
            {
                if (Settings.Default.LastManualTest != null)
                {
                    parmDialog.Parameters = Settings.Default.LastManualTest;
                }
                else
                {
                    if (Settings.Default.LastSingleFrequencyComputerTest != null)
                    {
                        parmDialog.Parameters = Settings.Default.LastSingleFrequencyComputerTest;
                    }
                }
            }
            if (Previous != null)
            {
                parmDialog.Previous = Previous;
            }
            parmDialog.Owner = Application.Current.MainWindow;

            if (parmDialog.ShowDialog() == false)
            {
                return null;
            }
            // The controller switches to whichever connection was picked in the dialog.
            tm.pc850 = parmDialog.AudiometerConnection;

            // Reads Type only for the getter's side effect; the value itself is discarded.
            _ = tm.pc850.Type;

            TestRequest testReq = parmDialog.Parameters;
            // Write the properties to file
            Settings.Default.LastComputerTest = testReq as ComputerTestRequest;
            Settings.Default.LastSingleFrequencyComputerTest = testReq as SingleFrequencyComputerTestRequest;
            Settings.Default.LastManualTest = testReq as ManualTestRequest;
            Settings.Default.Save();
            return testReq;
        }

        #endregion

        #region dispose

        public void Dispose()
        {
            // Null-conditional calls let Dispose run even if Run never created the UI or the
            // controller.
            connectionManager?.Dispose();
            connectionManager = null;
            testUI?.Dispose();
            tm?.Dispose();
        }

        #endregion

    }
}
