// Stand-in for the IA in-house communication library (not served here), written from its callers
// (part 026, SeldavexHardwareTeslaAPI).

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace IA.Common.StandardCommunication
{
    /// <summary>
    /// The data block of one command: Write appends values (little-endian, an enum as its
    /// underlying type) and the Read methods take them in order from the start. Once the command
    /// has been sent, the block holds the device's reply.
    /// </summary>
    public class Parameters
    {
        private readonly List<byte> data = new List<byte>();
        private int readPosition;

        public Parameters()
        {
        }

        public Parameters(byte[] bytes)
        {
            data.AddRange(bytes);
        }

        public void Write(byte value) => data.Add(value);

        public void Write(ushort value) => data.AddRange(BitConverter.GetBytes(value));

        public void Write(int value) => data.AddRange(BitConverter.GetBytes(value));

        public void Write(ulong value) => data.AddRange(BitConverter.GetBytes(value));

        public void Write(float value) => data.AddRange(BitConverter.GetBytes(value));

        public void Write(Enum value)
        {
            switch (Type.GetTypeCode(Enum.GetUnderlyingType(value.GetType())))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                    Write(Convert.ToByte(value));
                    break;
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    Write(unchecked((ushort)Convert.ToInt64(value)));
                    break;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    Write(unchecked((ulong)Convert.ToInt64(value)));
                    break;
                default:
                    Write(unchecked((int)Convert.ToInt64(value)));
                    break;
            }
        }

        public byte ReadByte() => Take(1)[0];

        public short ReadInt16() => BitConverter.ToInt16(Take(2), 0);

        public ushort ReadUInt16() => BitConverter.ToUInt16(Take(2), 0);

        public int ReadInt32() => BitConverter.ToInt32(Take(4), 0);

        public ulong ReadUInt64() => BitConverter.ToUInt64(Take(8), 0);

        public float ReadSingle() => BitConverter.ToSingle(Take(4), 0);

        /// <summary>
        /// Reads a value of a blittable type (a number) from its bytes.
        /// </summary>
        public T Read<T>() where T : struct
        {
            byte[] bytes = Take(Marshal.SizeOf(typeof(T)));
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        public byte[] ToArray() => data.ToArray();

        /// <summary>
        /// Replaces the content with a reply and starts reading it from the beginning.
        /// </summary>
        internal void Reset(byte[] bytes)
        {
            data.Clear();
            data.AddRange(bytes);
            readPosition = 0;
        }

        private byte[] Take(int count)
        {
            if (readPosition + count > data.Count)
                throw new EndOfStreamException("The parameters hold " + (data.Count - readPosition) + " more bytes, " + count + " were read.");

            byte[] bytes = data.GetRange(readPosition, count).ToArray();
            readPosition += count;
            return bytes;
        }
    }
}
