/*
 * Runs one audiometer test session on a PC850 device and relays its controller's events to the
 * interop singleton. Go builds the controller, whose setter subscribes six handlers. It then opens
 * and initializes the device over the connection manager's USB link and starts a computer test on
 * both ears. Each handler sends a named event through Interop.Callback, and property changes also
 * carry a new TestStatus. The singleton's timer calls GetEStatus to poll, and Dispose releases the
 * connection when the test is replaced.
 */
using System.ComponentModel;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Tests.Audiometer;
using Bralera.DataProvider.Factories;
using Bralera.Hardware.Audiometer;

namespace ObdeVex.Modules.Audiometer.Interop
{
    public class BackgroundRunAudiometerTest
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        ConnectionManager connectionManager = new ConnectionManager();
        PC850 _pc850;
        PC850Controller _testManager;

        AudiometerInteropSingleton Interop => AudiometerInteropSingleton.Instance;

        /// <summary>
        /// Built again on every read from the current controller, so it depends on Go having
        /// assigned one.
        /// </summary>
        public TestStatus Status => new TestStatus(TestManager);

        PC850Controller TestManager
        {
            get
            {
                return _testManager;
            }
            // Each assignment subscribes the handlers on the new controller. Go assigns only once
            // per instance, so each controller event is forwarded once.
            set
            {
                _testManager = value;
                _testManager.PropertyChanged += _testManager_PropertyChanged;
                _testManager.AbortRetryIgnore += _testManager_AbortRetryIgnore;
                _testManager.TestHasCompleted += _testManager_TestHasCompleted;
                _testManager.OnError += _testManager_OnError;
                _testManager.OnTestStarted += _testManager_OnTestStarted;
                _testManager.OnTestFinished += _testManager_OnTestFinished;
            }
        }
        public void Go()
        {
            TestManager = new PC850Controller();
            // The device is opened and initialized before it is handed to the controller, and the
            // test starts only after that.
            _pc850 = new Bralera.Hardware.Audiometer.PC850(connectionManager.USB);
            _pc850.Init();
            TestManager.pc850 = _pc850;

            // Always a computer test on both ears with the request defaults, so SetupForTest takes
            // the StartComputerTest branch.
            var tr = GetTestParameters();
            SetupForTest(tr);
        }
        private TestRequest GetTestParameters()
        {
            return new ComputerTestRequest() {Ears = Ear.Both};
        }
        void _testManager_OnTestFinished(PC850Controller testManager, ATest test)
        {
            Interop.Callback("TestFinished");
        }

        void _testManager_OnTestStarted(PC850Controller testManager, ATest test)
        {
            Interop.Callback("TestStarted");
        }

        void _testManager_OnError(PC850Controller testManager)
        {
            Interop.Callback("OnError");
        }

        void _testManager_TestHasCompleted(PC850Controller testManager, TestCompletionStatus status)
        {
            Interop.Callback("TestHasCompleted");
        }

        void _testManager_AbortRetryIgnore(PC850Controller testManager, string reason)
        {
            Interop.Callback("AbortRetryIgnore");
        }

        void _testManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Sends the property name together with a new snapshot of every status value, not only
            // the value that changed.
            Interop.Callback(CallbackData.PropertyChangeEvent(e.PropertyName,Status));
        }

        private TestRequest SetupForTest(TestRequest testRequest)
        {
            // Any ComputerTestRequestBase kind starts a computer test. Every other request must be
            // a ManualTestRequest, because the cast throws InvalidCastException for any other
            // type.
            var computerTestRequest = testRequest as ComputerTestRequestBase;
            if (computerTestRequest != null)
            {
                TestManager.StartComputerTest(computerTestRequest);
            }
            else
            {
                TestManager.StartManualTest((ManualTestRequest)testRequest);
            }
            return testRequest;
        }

        public void Dispose()
        {
            if(connectionManager!= null)
            {
                connectionManager.Dispose();
                // Clearing the field makes a second Dispose call do nothing.
                connectionManager = null;
            }
        }

        /// <summary>
        /// Called by the singleton's timer; it does nothing before Go because the controller is
        /// still null.
        /// </summary>
        internal void GetEStatus()
        {
            if (_testManager != null)
            {
                _testManager.GetEStatus();
            }
        }
    }
}
