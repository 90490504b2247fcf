using Bralera.Hardware.Audiometer;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// Common methods for computer and manual tests and Stapedial reflex.
    /// </summary>
    public abstract class ATest
    {

        #region Properties

        /// <summary>
        /// Gets or sets AudiometryTest.
        /// </summary>
        public AudiometryTest AudiometryTest { get; set; }

        /// <summary>
        /// This is read through the controller each time, so it follows any connection the
        /// controller is given later.
        /// </summary>
        public PC850 pc850 { get { return testManager.pc850; } }

        public PC850Controller testManager { get; set; }


        #endregion

        #region Constructors

        /// <summary>
        /// The controller and the test record are shared with the caller, not copied.
        /// </summary>
        public ATest(PC850Controller tm, AudiometryTest at)
        {
            this.testManager = tm;
            this.AudiometryTest = at;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called for each message from the audiometer.
        /// </summary>
        public abstract void ProcessEStatus(EStatus esa);

        public abstract void Run();

        #endregion
    }
}
