namespace Obdevex.Hardware.Shared.Contracts
{
    /// <summary>
    /// The kind of instrument an instrument verification is for: the program's two instruments.
    /// </summary>
    public enum InstrumentType
    {
        Audiometer,
        Tympanometer
    }
}
