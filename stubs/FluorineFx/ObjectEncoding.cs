// Stand-in for the FluorineFx library, written from its callers (part 007, ObdeVexModel).

namespace FluorineFx
{
    /// <summary>
    /// The AMF version a connection speaks. Only AMF3 is written and read here.
    /// </summary>
    public enum ObjectEncoding
    {
        AMF0 = 0,
        AMF3 = 3
    }
}
