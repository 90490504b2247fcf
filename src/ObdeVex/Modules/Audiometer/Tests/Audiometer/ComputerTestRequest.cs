/*
 * Describes what an audiometer test should run as serializable request objects. The base sets six
 * default frequencies, 500 through 6000, and a start level of 20. The computer kinds add the
 * number of levels to match and the ears to test. Each concrete kind reports Manual or Computer
 * through TestType, and the single-frequency and Bekesy kinds also report Computer.
 */
using System;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    [Serializable]
    public abstract class TestRequest
    {
        public TestRequest()
        {
            // Every request gets its own list, so editing one request's frequencies leaves the
            // others unchanged; the setter can also replace the whole list.
            Frequencies = new System.Collections.Generic.List<uint>();
            Frequencies.Add(500);
            Frequencies.Add(1000);
            Frequencies.Add(2000);
            Frequencies.Add(3000);
            Frequencies.Add(4000);
            Frequencies.Add(6000);
            StartLevel = 20;
        }

        public System.Collections.Generic.List<uint> Frequencies { get; set; }
        public int StartLevel { get; set; }
        public bool Familiarize { get; set; }
        public bool Beep { get; set; }
        public int ErrorRepeats { get; set; }
        public BadFrequencyAction ActionOnFail { get; set; }
        /// <summary>
        /// Get-only and virtual; every concrete kind in this file overrides it.
        /// </summary>
        public virtual AudiogramTestType TestType { get; }
    }

    [Serializable]
    public class ManualTestRequest : TestRequest
    {
        public override AudiogramTestType TestType => AudiogramTestType.Manual;
    }

    [Serializable]
    public abstract class ComputerTestRequestBase : TestRequest
    {
        public int LevelsToMatch { get; set; }
        public Ear Ears { get; set; }
    }

    [Serializable]
    public class ComputerTestRequest : ComputerTestRequestBase
    {
        public ComputerTestRequest()
        {
            // Defaults to matching two levels, like the single-frequency kind, while a
            // BekesyTestRequest keeps the int default of 0.
            LevelsToMatch = 2;
        }

        public bool OmitRepeatFrequency { get; set; }
        public override AudiogramTestType TestType => AudiogramTestType.Computer;
    }

    [Serializable]
    public class SingleFrequencyComputerTestRequest : ComputerTestRequestBase
    {
        public SingleFrequencyComputerTestRequest()
        {
            LevelsToMatch = 2;
        }

        public uint Frequency { get; set; }
        public override AudiogramTestType TestType => AudiogramTestType.Computer;
     }

    [Serializable]
    public class BekesyTestRequest : ComputerTestRequestBase
    {
        public override AudiogramTestType TestType => AudiogramTestType.Computer;
    }
}
