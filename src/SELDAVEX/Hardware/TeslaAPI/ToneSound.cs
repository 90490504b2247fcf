/*
 * A read-only pairing of a frequency with a level, used by GetMax and by the room-monitor event.
 */
namespace Seldavex.Hardware.TeslaAPI
{
    public struct ToneSound
    {
        public ToneSound(int frequency, double level)
        {
            Frequency = frequency;
            Level = level;
        }

        public int Frequency { get; }

        public double Level { get; }
    }
}
