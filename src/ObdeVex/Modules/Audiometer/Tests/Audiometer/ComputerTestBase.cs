/*
 * Turns status messages from the PC850 audiometer into readings and events for a computer-run
 * test, and sends the device commands that abort, pause, retry or skip a frequency. A frequency
 * message picks the reading set for the controller's current ear. Later presentation-end and short
 * messages build tone readings from the controller's frequency and level. Short message codes also
 * map to failure, finish and familiarisation events, and two configuration bytes are packed from
 * the request at construction.
 */
using Bralera.Hardware.Audiometer;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using System;
using System.Diagnostics;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// Handles the messages from the audiometer to defined events.
    /// </summary>
    public abstract partial class ComputerTestBase : ATest
    {
        #region Variables
        
        /// <summary>
        /// Packed from the request in SetConfigBytes: bits 1 and 2 mark 125 and 250 in the
        /// frequency list, and the higher bits hold the start-level step.
        /// </summary>
        protected byte ConfigB3;
        protected byte ConfigByte;
        protected ComputerTestRequestBase ctr;
        private readonly bool PauseState;
        /// <summary>
        /// Set on each frequency message, and needed before a presentation-end reading can be
        /// added.
        /// </summary>
        private ReadingSet currentReadingSet;
        private bool LoudOn;
        private bool Running;


        
        #endregion

        #region Constructors

        public ComputerTestBase(ComputerTestRequestBase parms, PC850Controller tm, AudiometryTest at)
        : base (tm, at)
        {
            // The request must be stored before SetConfigBytes runs, because that method reads
            // only from it.
            this.ctr = parms;
            this.SetConfigBytes();
        }

        #endregion

        #region Events

        public event ATestEvent FamiliariseEnd;

        public event ATestEvent FamiliariseStart;

        public event ComputerTestFailEvent TestIsFailing;

        public event ATestEventWithBoolean TestIsFinished;

        #endregion

        #region Public Methods

        /// <summary>
        /// Abort the test.
        /// </summary>
        public void AbortTest()
        {
            byte nul = 0;
            // set levelhoned to mute if needed
            if (!this.PauseState)
            {
                this.pc850.SendCommand(29);
            }
            // This byte sequence is sent on every abort, whether or not the mute command went out
            // first.
            this.pc850.SendBytes(new byte[] { 255, nul, 16 });
            if (this.LoudOn)
            {
                this.pc850.SendBytes(new byte[] { 21 });
            }
            // The flags are cleared after the commands, so a later abort skips the extra byte.
            this.LoudOn = false;
            this.Running = false;
        }
      

        public void IgnoreFrequency()
        {
            // Shares its first command with RetryFrequency; only the second command differs.
            this.pc850.SendCommand(32);
            this.pc850.SendCommand(27);
        }

        /// <summary>
        /// Pauses the test.
        /// </summary>
        public void Pause()
        {
            this.pc850.SendCommand(29);

        }

        /// <summary>
        /// Main switch for interpreting the messages. This can be called in either the 
        /// pilot's or the data collector's thread. The external function needs to
        /// marshal to the right thread.
        /// </summary>
        /// <param name="esa"></param>
        public override void ProcessEStatus(EStatus esa)
        {
            // Built before the type checks, using the AC type and the controller's current
            // frequency; only the branches that add a reading use it.
            var rb = new ToneReadingBuilder(ToneSpeechReadingType.AC, this.testManager.Frequency);

            if (esa is ELevelChange)
            {
                return; // currently only used in Stapedial reflex test
            }

            if (esa is EResponse)
            {
                return; // currently only used in Stapedial reflex test
            }

            if (esa is EFreqMessage)
            {
                // The ear is read from the controller at this moment, so later readings go to the
                // set chosen here until the next frequency message.
                this.currentReadingSet = GetReadingSetForEar(this.testManager.Ear);
                return;
            }
            if (esa is EPresent)
            {
                // Only the end of a presentation records a reading, taken at the controller's
                // current level.
                if (((EPresent)esa).Present)
                {
                    return;
                }
                if (this.currentReadingSet == null)
                {
                    Trace.TraceError("No current reading set?");
                    return;
                }
                rb.WithDecibels(this.testManager.Level);
                this.AddReading(rb);
                return;
            }


            if (esa is EShortMessage)
            {
                var sm = (EShortMessage)esa;
                // Codes 2, 5 and 15 raise TestIsFailing; 7 and 8 add readings; 3 and 4 raise
                // TestIsFinished; 9 and 10 bracket familiarisation. Each event fires only when
                // something is subscribed.
                if (sm.Message == 2)
                {
                    if (this.TestIsFailing != null)
                    {
                        this.TestIsFailing(this, FailType.ErraticResponse);
                    }
                    return;
                }
                if (sm.Message == 7)
                {
                    // No response
                    rb.WithDecibels(null);
                    this.AddReading(rb);
                    return;
                }
                if (sm.Message == 15)
                {
                    // No correlation on repeat
                    if (this.TestIsFailing != null)
                    {
                        this.TestIsFailing(this, FailType.NoCorrelationOnRepeat);
                    }
                    return;
                }
                if (sm.Message == 8)
                {
                    // Response - eglible for the standard reading building.
                    rb.WithDecibels(this.testManager.Level);
                    this.AddReading(rb);
                    return;

                }

                if (sm.Message == 5)
                {
                    if (this.TestIsFailing != null)
                    {
                        this.TestIsFailing(this, FailType.NoResponse);
                    }
                    return;
                }
                if (sm.Message == 4)
                {
                    // Abort.
                    if (this.TestIsFinished != null)
                    {
                        // The true argument marks this finish as an abort, while code 3 below
                        // passes false.
                        this.TestIsFinished(this, true);
                    }
                    return;
                }
                if (sm.Message == 3)
                {
                    // Normal finish.
                    if (this.TestIsFinished != null)
                    {
                        this.TestIsFinished(this, false);
                    }
                    return;
                }
                if (sm.Message == 9)
                {
                    // Start Familiarisation
                    if (this.FamiliariseStart != null)
                    {
                        this.FamiliariseStart(this);
                    }
                    return;
                }
                if (sm.Message == 10)
                {
                    // End Familiarisation
                    if (this.FamiliariseEnd != null)
                    {
                        this.FamiliariseEnd(this);
                    }
                    return;
                }
                // Unknown codes are traced and otherwise ignored.
                Trace.TraceError("Unknonw message ?" + sm.Message);
                return;

            }

            // Any other status type only reaches the trace log.
            Trace.TraceError("huh message ?" + esa);
        }

        public void RetryFrequency()
        {
            this.pc850.SendCommand(32);
            this.pc850.SendCommand(11);
        }

        /// <summary>
        /// Sets the config bytes.
        /// </summary>
        private void SetConfigBytes()
        {
            // Example: with 125 and 250 in the list and StartLevel 40, incr is (40 - 20) / 10 = 2,
            // which shifts to 8, so ConfigB3 = 1 | 2 | 8 = 11; a start level of 20 adds nothing.
            this.ConfigB3 = 0;
            if (this.ctr.Frequencies.Contains(125))
            {
                this.ConfigB3 |= 1;
            }
            if (this.ctr.Frequencies.Contains(250))
            {
                this.ConfigB3 |= 2;
            }
            var incr = (this.ctr.StartLevel - 20) / 10;
            this.ConfigB3 |= (byte)(incr << 2);
            this.ConfigByte = 0;
            // Only the low two bits of ErrorRepeats are kept, so 5 is stored as 1.
            this.ConfigByte = (byte)(this.ctr.ErrorRepeats & 3);
            // These two bits are set when the frequency is absent, the reverse of the 125 and 250
            // bits.
            if (!this.ctr.Frequencies.Contains(1500))
            {
                this.ConfigByte |= 4;
            }
            if (!this.ctr.Frequencies.Contains(8000))
            {
                this.ConfigByte |= 8;
            }
            if (this.ctr.LevelsToMatch == 2)
            {
                this.ConfigByte |= 16;
            }
            // Bit 32 is set only for a ComputerTestRequest that keeps the repeat frequency.
            // Example: ErrorRepeats 2, 1500 present, 8000 absent, LevelsToMatch 2 and no omission
            // give 2 | 8 | 16 | 32 = 58.
            if (this.ctr is ComputerTestRequest)
            {
                if (!((ComputerTestRequest)this.ctr).OmitRepeatFrequency)
                {
                    this.ConfigByte |= 32;
                }
            }
        }

        #endregion
    }
}
