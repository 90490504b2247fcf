// Stand-in for the FluorineFx library, written from its callers (part 037, ObdeVexDomain).

namespace FluorineFx.AMF3
{
    /// <summary>
    /// Writes the content of an externalizable object.
    /// </summary>
    public interface IDataOutput
    {
        /// <summary>
        /// A string with a 16-bit big-endian byte length before its UTF-8 bytes.
        /// </summary>
        void WriteUTF(string value);

        /// <summary>
        /// One AMF3 value.
        /// </summary>
        void WriteObject(object value);

        /// <summary>
        /// A 32-bit big-endian integer.
        /// </summary>
        void WriteInt(int value);
    }
}
