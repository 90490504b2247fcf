// Stand-in for the FluorineFx library, written from its callers (part 037, ObdeVexDomain).

namespace FluorineFx.AMF3
{
    /// <summary>
    /// An AMF3 ByteArray as read from the stream.
    /// </summary>
    public class ByteArray
    {
        private readonly byte[] _bytes;

        public ByteArray(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] ToArray()
        {
            return (byte[])_bytes.Clone();
        }
    }
}
