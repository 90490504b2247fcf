// Stand-in for the FluorineFx library, written from its callers (part 037, ObdeVexDomain).

namespace FluorineFx.AMF3
{
    /// <summary>
    /// Reads what an IDataOutput wrote, in the same order.
    /// </summary>
    public interface IDataInput
    {
        /// <summary>
        /// A string with a 16-bit big-endian byte length before its UTF-8 bytes.
        /// </summary>
        string ReadUTF();

        /// <summary>
        /// One AMF3 value.
        /// </summary>
        object ReadObject();

        /// <summary>
        /// A 32-bit big-endian integer.
        /// </summary>
        int ReadInt();
    }
}
