/*
 * Keeps the manual controls (ear, frequency, level and tone) as properties that raise change
 * notifications and, when a device is attached, forward each change to it. A computer test is
 * handed to a ComputerTest, whose events set the status text and end the test through FinishTest.
 * While that test runs, IsRunningATest blocks the manual controls. Every start replaces
 * CurrentTest with an empty test stamped with the device's details. The device may be null
 * throughout, and then only the local state changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bralera.Hardware.Audiometer;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// Runs a test on a PC850: a computer test the device conducts (its status messages are polled
    /// through <see cref="GetEStatus"/> and go to the running test), or a manual test where the
    /// examiner sets frequency, level and ear and presents the tone. The results collect in
    /// <see cref="CurrentTest"/>.
    /// </summary>
    public class PC850Controller : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Stepping uses this list, already in ascending order, only when no request has been
        /// given.
        /// </summary>
        private static readonly uint[] manualFrequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// VolumeUp and VolumeDown keep the level within these bounds, moving in steps of
        /// LevelStep.
        /// </summary>
        private const double MinimumLevel = -10;
        private const double MaximumLevel = 120;
        private const double LevelStep = 5;

        private readonly AudiometryTest previous;
        private ATest currentlyRunningTest;
        private Ear ear = Ear.Left;
        private uint frequency = 1000;
        private double level = 20;
        private bool present;
        private bool response;
        private string statusString = string.Empty;
        /// <summary>
        /// The last request started; its frequency list replaces the fixed list when stepping.
        /// </summary>
        private TestRequest request;

        public PC850Controller()
        {
        }

        /// <summary>
        /// The previous test is the one a new test is compared with; it is not changed.
        /// </summary>
        public PC850Controller(AudiometryTest previous)
        {
            this.previous = previous;
        }

        public event TestManagerReasonEvent AbortRetryIgnore;

        public event TestManagerEvent OnError;

        public event TestManagerEvent OnRequestRestart;

        public event TestManagerTestEvent OnTestFinished;

        public event TestManagerTestEvent OnTestStarted;

        public event PropertyChangedEventHandler PropertyChanged;

        public event TestManagerCompletedEvent TestHasCompleted;

        public ATest CurrentlyRunningTest
        {
            get => currentlyRunningTest;
            private set
            {
                currentlyRunningTest = value;
                OnPropertyChanged(nameof(CurrentlyRunningTest));
            }
        }

        public AudiometryTest CurrentTest { get; private set; }

        public Ear Ear
        {
            get => ear;
            set
            {
                if (ear != value)
                {
                    ear = value;
                    // The device gets one command code per ear only between tests; during a
                    // computer test the ear changes in the model alone.
                    if (!IsRunningATest && pc850 != null)
                    {
                        pc850.SendCommand(value == Ear.Left ? (byte)24 : (byte)25);
                    }

                    OnPropertyChanged(nameof(Ear));
                }
            }
        }

        public uint Frequency
        {
            get => frequency;
            private set
            {
                // The frequency is sent to the device and listeners are notified on every set,
                // even when the value is unchanged.
                frequency = value;
                pc850?.SetFrequency(value);
                OnPropertyChanged(nameof(Frequency));
            }
        }

        /// <summary>
        /// A computer test gives detail (its thresholds as they come); a manual test does not.
        /// </summary>
        public bool HaveTestDetail => CurrentlyRunningTest is ComputerTestBase;

        public bool IsRunningATest => CurrentlyRunningTest != null;

        public double Level
        {
            get => level;
            private set
            {
                level = value;
                pc850?.SetLevel(value);
                OnPropertyChanged(nameof(Level));
            }
        }

        public PC850 pc850 { get; set; }

        /// <summary>
        /// Presents the tone of a manual test while true; ignored while the device runs a test.
        /// </summary>
        public bool Present
        {
            get => present;
            set
            {
                // An unchanged value sends nothing to the device.
                if (present != value && !IsRunningATest)
                {
                    present = value;
                    pc850?.SetTone(value);
                    OnPropertyChanged(nameof(Present));
                }
            }
        }

        public bool Response
        {
            get => response;
            private set
            {
                if (response != value)
                {
                    response = value;
                    OnPropertyChanged(nameof(Response));
                }
            }
        }

        public string StatusString
        {
            get => statusString;
            private set
            {
                statusString = value;
                OnPropertyChanged(nameof(StatusString));
            }
        }

        public void Abort()
        {
            if (CurrentlyRunningTest is ComputerTestBase computerTest)
            {
                computerTest.AbortTest();
                FinishTest(TestCompletionStatus.Aborted);
            }
        }

        public void Dispose()
        {
            // Only the device connection is closed; events and the running test are left as they
            // are.
            pc850?.Connection?.Close();
        }

        /// <summary>
        /// Polls the device once: a status message goes to the running test.
        /// </summary>
        public void GetEStatus()
        {
            // Without a device or a running test there is nothing to poll, so manual mode never
            // reads status.
            if (pc850 == null || CurrentlyRunningTest == null)
            {
                return;
            }

            EStatus status;
            try
            {
                status = pc850.GetEStatus();
            }
            catch (Exception)
            {
                OnError?.Invoke(this);
                return;
            }

            if (status == null)
            {
                return;
            }

            if (status is EPresent presentMessage)
            {
                // Writes the field rather than the property, so the device's own report is not
                // sent back to it with SetTone and the running-test guard does not block it.
                present = presentMessage.Present;
                OnPropertyChanged(nameof(Present));
            }

            if (status is EShortMessage shortMessage)
            {
                // Any other short message clears Response; the setter raises a change only when
                // the value flips.
                Response = shortMessage.Message == 8;
            }

            // Every non-null status, including the two handled above, reaches the running test.
            CurrentlyRunningTest.ProcessEStatus(status);
        }

        public void Ignore()
        {
            (CurrentlyRunningTest as ComputerTestBase)?.IgnoreFrequency();
            StatusString = "Running";
        }

        public void NextFreq()
        {
            StepFrequency(1);
        }

        public void Pause()
        {
            if (CurrentlyRunningTest is ComputerTestBase computerTest)
            {
                computerTest.Pause();
                StatusString = "Paused";
            }
        }

        /// <summary>
        /// Stores the current level as the threshold at the current frequency of the ear.
        /// </summary>
        public void Plot()
        {
            // Nothing is stored before a test exists or while the device conducts one.
            if (CurrentTest == null || IsRunningATest)
            {
                return;
            }

            var readingSet = ComputerTestBase.GetReadingSetForEar(CurrentTest, Ear);
            // The reading is an AC tone reading at the current frequency, with the current level
            // in decibels.
            ComputerTestBase.AddReading(readingSet, new ToneReadingBuilder(ToneSpeechReadingType.AC, Frequency).WithDecibels(Level).Build());
        }

        public void PrevFreq()
        {
            StepFrequency(-1);
        }

        public void RestartTest()
        {
            OnRequestRestart?.Invoke(this);
        }

        public void Retry()
        {
            (CurrentlyRunningTest as ComputerTestBase)?.RetryFrequency();
            StatusString = "Running";
        }

        public void StartComputerTest(ComputerTestRequestBase testRequest)
        {
            request = testRequest;
            CurrentTest = NewTest(testRequest.TestType);
            if (!(testRequest is ComputerTestRequest computerTestRequest))
            {
                throw new NotSupportedException($"The PC850 runs {testRequest.GetType().Name} only as a computer test.");
            }

            var test = new ComputerTest(computerTestRequest, this, CurrentTest);
            // A failing test shows its failure type as the status and raises AbortRetryIgnore with
            // the same text.
            test.TestIsFailing += (failingTest, failType) =>
            {
                StatusString = failType.ToString();
                AbortRetryIgnore?.Invoke(this, failType.ToString());
            };
            // A test that finishes by itself goes through FinishTest as Abort does, marked Aborted
            // or CompletedOk by the flag.
            test.TestIsFinished += (finishedTest, aborted) =>
                FinishTest(aborted ? TestCompletionStatus.Aborted : TestCompletionStatus.CompletedOk);
            test.FamiliariseStart += familiarised => StatusString = "Familiarisation";
            test.FamiliariseEnd += familiarised => StatusString = "Running";

            // Set before Ear, so IsRunningATest is already true and the ear setter sends no
            // command to the device.
            CurrentlyRunningTest = test;
            Ear = computerTestRequest.Ears;
            StatusString = "Running";
            // Listeners hear of the start before Run is called.
            OnTestStarted?.Invoke(this, test);
            test.Run();
        }

        public void StartManualTest(ManualTestRequest testRequest)
        {
            request = testRequest;
            CurrentTest = NewTest(testRequest.TestType);
            // Clearing the running test unlocks the manual controls and stops GetEStatus from
            // polling.
            CurrentlyRunningTest = null;
            Level = testRequest.StartLevel;
            // 1000 is preferred when it is listed, otherwise the first listed frequency is used;
            // an empty list gives 0.
            Frequency = testRequest.Frequencies.Contains(1000) ? 1000 : testRequest.Frequencies.FirstOrDefault();
            StatusString = "Manual";
        }

        public void VolumeDown()
        {
            // The check is made on the result. Going down from 20 to -10 takes six presses, and a
            // seventh is refused. A start level of 22 climbs to 117 and stops there, since 122 is
            // over the limit.
            if (!IsRunningATest && Level - LevelStep >= MinimumLevel)
            {
                Level -= LevelStep;
            }
        }

        public void VolumeUp()
        {
            if (!IsRunningATest && Level + LevelStep <= MaximumLevel)
            {
                Level += LevelStep;
            }
        }

        private void FinishTest(TestCompletionStatus status)
        {
            var finished = CurrentlyRunningTest;
            // Cleared before the events fire, so handlers already see no running test and may
            // start the next one; the finished test is still passed to OnTestFinished.
            CurrentlyRunningTest = null;
            StatusString = status.ToString();
            OnTestFinished?.Invoke(this, finished);
            TestHasCompleted?.Invoke(this, status);
        }

        private AudiometryTest NewTest(AudiogramTestType testType)
        {
            // Without a device the settings are null, and a serial number that is not numeric is
            // stored as 0.
            var deviceSettings = pc850 == null ? null : new DeviceSettings(new string[0], int.TryParse(pc850.SerialNumber, out int serialNumber) ? serialNumber : 0, false, pc850.Type.ToString(), pc850.CalibrationDate);
            return new AudiometryTest(DateTime.Now, deviceSettings, null, TestSourceType.Manual_Entry, testType, new List<ReadingSet>(), null);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void StepFrequency(int step)
        {
            if (IsRunningATest)
            {
                return;
            }

            // Take requested frequencies of 4000, 500 and 1000 with 1000 as the current one. The
            // sorted list is 500, 1000, 4000, and a step of 1 picks 4000. A current frequency
            // missing from the list has index -1, so stepping up lands on the lowest frequency and
            // stepping down is refused.
            var frequencies = request?.Frequencies.OrderBy(f => f).ToList() ?? manualFrequencies.ToList();
            int index = frequencies.IndexOf(Frequency) + step;
            if (index >= 0 && index < frequencies.Count)
            {
                Frequency = frequencies[index];
            }
        }
    }
}
