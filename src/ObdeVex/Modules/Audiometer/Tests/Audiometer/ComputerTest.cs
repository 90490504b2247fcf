/*
 * Starts a test on the PC850 by sending two configuration packets, an optional ear command and
 * command 32, then a flag byte built from the request's ear, familiarization and fail-action
 * settings.
 */
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    public class ComputerTest : ComputerTestBase
    {
        public ComputerTest(ComputerTestRequest parms, PC850Controller tm, AudiometryTest at)
            : base(parms, tm, at)
        {
        }

        public override void Run()
        {
            byte bTestId = 0;

            byte bcmd = (byte)ConfigByte;

            pc850.SendBytes(new byte[] { 255, bTestId, 62, bcmd });
            pc850.SendBytes(new byte[] { 255, bTestId, 118, ConfigB3 });

            // Stays 3 for both ears and becomes 2 for a single ear, so familiarizing plus pausing
            // on the left ear sends 2|4|64 = 70.
            byte byte1 = 3;

            switch (ctr.Ears)
            {
                case Ear.Both:
                    break;
                case Ear.Left:
                    pc850.SendCommand((byte)24);
                    byte1 = 2;
                    break;
                default:
                    pc850.SendCommand((byte)25);
                    byte1 = 2;
                    break;
            }

            pc850.SendCommand((byte)32);

            if (ctr.Familiarize)
            {
                byte1 |= 4;
            }
            if (ctr.ActionOnFail == BadFrequencyAction.Pause)
            {
                byte1 |= 64;
            }
            pc850.SendCommand(byte1);
        }
    }
}
