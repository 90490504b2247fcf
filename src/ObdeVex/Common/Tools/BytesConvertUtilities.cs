namespace ObdeVex.Common.Tools
{
    /// <summary>
    /// Reads numbers packed into the bytes of a device packet.
    /// </summary>
    public static class BytesConvertUtilities
    {
        /// <summary>
        /// The unsigned value of one byte.
        /// </summary>
        public static int GetIntFromBytes(byte value)
        {
            return value;
        }

        /// <summary>
        /// A 16-bit unsigned value, the first byte being the high-order one.
        /// </summary>
        public static int GetIntFromBytes(byte high, byte low)
        {
            return (high << 8) | low;
        }

        /// <summary>
        /// The two 4-bit values of one byte, high-order nibble first.
        /// </summary>
        public static int[] GetTwoIntFromTwo4BitIndexes(byte value)
        {
            return new[] { value >> 4, value & 0x0F };
        }
    }
}
