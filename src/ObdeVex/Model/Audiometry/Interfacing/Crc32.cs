/*
 * Computes the checksum byte by byte with a 256-entry table built once for all instances.
 * Initialize loads all ones, HashCore folds in each byte, and HashFinal inverts the register and
 * writes it most significant byte first.
 */
using System.Security.Cryptography;

namespace ObdeVex.Model.Audiometry.Interfacing
{
    /// <summary>
    /// The standard CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320) as a hash algorithm. The
    /// hash is the 32-bit value in big-endian byte order.
    /// </summary>
    public class Crc32 : HashAlgorithm
    {
        private static readonly uint[] table = MakeTable();
        private uint crc;

        public Crc32()
        {
            HashSizeValue = 32;
            Initialize();
        }

        public override void Initialize()
        {
            crc = 0xFFFFFFFF;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (var i = ibStart; i < ibStart + cbSize; i++)
            {
                // The low byte of the register, mixed with the input byte, selects the table
                // entry, and the register shifts right because the polynomial is reflected.
                crc = (crc >> 8) ^ table[(crc ^ array[i]) & 0xFF];
            }
        }

        protected override byte[] HashFinal()
        {
            var value = ~crc;
            // A final value of 0x12345678 gives the bytes 12 34 56 78.
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static uint[] MakeTable()
        {
            var result = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                var c = n;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                result[n] = c;
            }
            return result;
        }
    }
}
