/*
 * Holds an immutable pair of an integer frequency and a double level, both fixed at construction.
 */
namespace TeslaIntegration.Interfaces
{
    public struct Tone
    {
        public Tone(int frequency, double level)
        {
            this.Frequency = frequency;
            this.Level = level;
        }
        public int Frequency { get; }
        public double Level { get; }
    }
}
