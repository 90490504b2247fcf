/*
 * Holds one process-wide audiometer session that outside code drives through delegates and hears
 * from through one registered callback. StartTest replaces any running
 * BackgroundRunAudiometerTest, and that test sends controller events back through Callback as
 * CallbackData records. A dispatcher timer started in the private constructor polls the running
 * test every 20 ms, which keeps the device status current between events. Status gives a snapshot
 * of the current test, or null before the first StartTest.
 */
using System;
using System.Threading.Tasks;
using ObdeVex.Modules.Audiometer.Tests.Audiometer;
using Bralera.Hardware.Audiometer;


namespace ObdeVex.Modules.Audiometer.Interop
{
    /// <summary>
    /// Message passed to the registered callback: type "event" carries only a name and leaves data
    /// null, while type "propertychange" carries the changed property name and its data.
    /// </summary>
    public class CallbackData
    {
        public static CallbackData PropertyChangeEvent(string name, object data)
        {
            return new CallbackData { type = "propertychange", name = name, data = data };
        }
        public static CallbackData Event(string name)
        {
            return new CallbackData { type = "event", name = name };
        }
        public object data;
        public String name;
        public String type;
    }
    public class TestStatus
    {
        /// <summary>
        /// Reads each controller value once, so this snapshot does not follow later changes on the
        /// controller; Ear is stored through ToString.
        /// </summary>
        public TestStatus(PC850Controller tm)
        {
            present = tm.Present;
            frequency = tm.Frequency;
            ear = tm.Ear.ToString();
            level = tm.Level;
            response = tm.Response;
            status = tm.StatusString;
        }
        public string ear;
        public uint frequency;
        public double level;
        public bool present;
        public bool response;
        public String status;
    }

    public class AudiometerInteropSingleton
    {
        BackgroundRunAudiometerTest brat;
        public static AudiometerInteropSingleton Instance { get; } = new AudiometerInteropSingleton();

        public Func<object, Task<object>> callback;

        /// <summary>
        /// A DispatcherTimer ticks on the dispatcher of the thread that first touched Instance, and
        /// it ticks only while that thread's dispatcher loop runs.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer dispatcherTimer;

        private AudiometerInteropSingleton()
        {
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
            dispatcherTimer.Start();
        }

        public object Status
        {
            get
            {
                if (brat == null)
                    return null;
                return brat.Status;
            }
        }
        /// <summary>
        /// Fires on every tick and does nothing until StartTest has created a test.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (brat != null)
                brat.GetEStatus();
        }

        /// <summary>
        /// Only one callback is kept: each call replaces the previous one, and the new AI still
        /// works against this same singleton.
        /// </summary>
        public AI Register(Func<object, Task<object>> callback)
        {
            var ai = new AI();
            this.callback = callback;
            return ai;
        }
        public void StartTest()
        {
            // The test it replaces releases its connection first.
            brat?.Dispose();
            brat = new BackgroundRunAudiometerTest();
            Callback("StartingTest");
            // A failure in Go becomes an "Error <message>" event instead of an exception, and brat
            // still refers to the test that failed.
            try
            {
                brat.Go();
            }
            catch (Exception e)
            {
                Callback("Error " + e.Message);
            }
        }
        public void Callback(string e)
        {
            Callback(CallbackData.Event(e));
        }
        /// <summary>
        /// Does nothing when no callback is registered; the returned task is not awaited, so this
        /// returns as soon as the delegate returns.
        /// </summary>
        public void Callback(CallbackData cbd)
        {
            if (callback == null)
                return;
            callback(cbd);
        }
    }
}
