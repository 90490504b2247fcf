/*
 * Reads fixed-layout binary records front to back through one cursor, m_pointer, which every read
 * advances past the bytes it consumes, so fields must be read in their stored order. Integers are
 * little-endian, and reading past the array throws IndexOutOfRangeException.
 */
using System;
using ObdeVex.I18nResources;
using ObdeVex.Model;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public class DataReader
    {
        int m_pointer;
        byte[] m_data;

        public DataReader(byte[] data)
        {
            m_data = data;
            m_pointer = 0;
        }

        public DataReader(byte[] data, int offset)
        {
            m_data = data;
            m_pointer = offset;
        }

        public byte NextByte()
        {
            return m_data[m_pointer++];
        }

        public short NextInt16()
        {
            int a,b;
            a = (int)m_data[m_pointer++];
            b = (int)m_data[m_pointer++];
            // Low byte first: bytes 0x34, 0x12 give 0x1234, and 0xFF, 0xFF give 65535, which the
            // Int16 cast turns into -1.
            return (Int16)((b << 8 & 0xFF00) + a);
        }

        public UInt16 ReadUInt16()
        {
            int a,b;
            a = (int)m_data[m_pointer++];
            b = (int)m_data[m_pointer++];
            return (UInt16)((b << 8 & 0xFF00) + a);
        }

        public Int16[] ReadInt16Array(int size)
        {
            Int16[] a = new Int16[size];

            for (int i = 0; i < size; i++)
                a[i] = (short)NextInt16();
            return a;
        }

        public UInt16[] ReadUInt16Array(int size)
        {
            UInt16[] a = new UInt16[size];

            for (int i = 0; i < size; i++)
                a[i] = (ushort)ReadUInt16();
            return a;
        }

        public string ReadString(int length)
        {
            string a = "";
            for (int i = 0; i < length; i++)
            {
                char c = (char)(m_data[m_pointer]);
                // Each character takes two bytes but only the first is kept, so a length of n
                // consumes 2n bytes plus the 2 skipped after the loop.
                m_pointer += 2;
                a += c;
            }
            m_pointer += 2;
            // A string shorter than its field ends at the first NUL of the padding.
            return a.Split('\0')[0];
        }

        public Guid ReadGuid()
        {
            Guid a= new Guid();
            m_pointer += 16;
            return a;
        }

        public DateTime ReadDateTime()
        {
            UInt16 a = ReadUInt16();
            UInt16 b = ReadUInt16();
            UInt16 c = ReadUInt16();
            UInt16 d = ReadUInt16();
            UInt16 e = ReadUInt16();
            UInt16 f = ReadUInt16();
            ReadUInt16();
            ReadUInt16();
            ReadUInt16();
            // Fields are seconds, minutes, hours, day, zero-based month and years since 1900, with
            // three trailing values discarded, 18 bytes in all; out-of-range values make the
            // constructor throw.
            return new DateTime(f + 1900, e + 1, d, c, b, a);
        }
    }
}
