// Stand-in for the FluorineFx library, written from its callers (parts 037, ObdeVexDomain, and 007, ObdeVexModel).

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Text;
using FluorineFx.Configuration;

namespace FluorineFx.AMF3
{
    /// <summary>
    /// Writes AMF3 to a stream. WriteObject handles null, bool, int, double, string, Guid (as its
    /// string), enums (as their int), DateTime, byte[], arrays, other collections (sent as an
    /// ArrayCollection), IExternalizable objects and other objects (as typed objects with their
    /// public read-write properties). The class name is the .NET full type name, or the name the
    /// class mappings of the FluorineFx configuration give it. Strings, objects and traits go
    /// through the AMF3 reference tables of this output.
    /// </summary>
    public class DataOutput : IDataOutput
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly Stream _stream;
        private readonly Dictionary<string, int> _strings = new Dictionary<string, int>();
        private readonly Dictionary<object, int> _objects = new Dictionary<object, int>(new IdentityComparer());
        private readonly Dictionary<Type, int> _traits = new Dictionary<Type, int>();
        private int _objectCount;

        public DataOutput(Stream stream)
        {
            _stream = stream;
        }

        public void WriteUTF(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length > ushort.MaxValue)
            {
                throw new ArgumentException("String too long for WriteUTF");
            }
            _stream.WriteByte((byte)(bytes.Length >> 8));
            _stream.WriteByte((byte)bytes.Length);
            _stream.Write(bytes, 0, bytes.Length);
        }

        public void WriteInt(int value)
        {
            _stream.WriteByte((byte)(value >> 24));
            _stream.WriteByte((byte)(value >> 16));
            _stream.WriteByte((byte)(value >> 8));
            _stream.WriteByte((byte)value);
        }

        public void WriteObject(object value)
        {
            if (value == null)
            {
                _stream.WriteByte(0x01);
            }
            else if (value is bool)
            {
                _stream.WriteByte((bool)value ? (byte)0x03 : (byte)0x02);
            }
            else if (value is int && (int)value >= -0x10000000 && (int)value <= 0x0FFFFFFF)
            {
                _stream.WriteByte(0x04);
                WriteU29((int)value & 0x1FFFFFFF);
            }
            else if (value is int || value is double)
            {
                _stream.WriteByte(0x05);
                WriteDouble(Convert.ToDouble(value));
            }
            else if (value is Guid)
            {
                WriteObject(value.ToString());
            }
            else if (value is Enum)
            {
                WriteObject(Convert.ToInt32(value));
            }
            else if (value is string)
            {
                _stream.WriteByte(0x06);
                WriteString((string)value);
            }
            else if (value is DateTime)
            {
                // A date takes a slot in the object table but is never sent by reference here.
                _stream.WriteByte(0x08);
                _objectCount++;
                WriteU29(0x01);
                WriteDouble((((DateTime)value).ToUniversalTime() - Epoch).TotalMilliseconds);
            }
            else if (WriteReference(value))
            {
            }
            else if (value is byte[])
            {
                byte[] bytes = (byte[])value;
                _stream.WriteByte(0x0C);
                AddReference(value);
                WriteU29((bytes.Length << 1) | 0x01);
                _stream.Write(bytes, 0, bytes.Length);
            }
            else if (value is IExternalizable)
            {
                // Checked before the collections: a placeholder list is externalizable.
                _stream.WriteByte(0x0A);
                AddReference(value);
                WriteExternalTraits(value.GetType());
                ((IExternalizable)value).WriteExternal(this);
            }
            else if (value is Array)
            {
                Array array = (Array)value;
                _stream.WriteByte(0x09);
                AddReference(value);
                WriteU29((array.Length << 1) | 0x01);
                // No associative part: an empty name ends it.
                WriteU29(0x01);
                foreach (object item in array)
                {
                    WriteObject(item);
                }
            }
            else if (value is IEnumerable && !(value is IDictionary))
            {
                WriteObject(new ArrayCollection((IEnumerable)value));
            }
            else if (value.GetType().IsClass)
            {
                _stream.WriteByte(0x0A);
                AddReference(value);
                PropertyInfo[] properties = GetProperties(value.GetType());
                WriteSealedTraits(value.GetType(), properties);
                foreach (PropertyInfo property in properties)
                {
                    WriteObject(property.GetValue(value));
                }
            }
            else
            {
                throw new NotSupportedException("AMF3 cannot write " + value.GetType().FullName);
            }
        }

        /// <summary>
        /// The properties a typed object is written with, in a fixed order.
        /// </summary>
        internal static PropertyInfo[] GetProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.Name, StringComparer.Ordinal)
                .ToArray();
        }

        private void WriteSealedTraits(Type type, PropertyInfo[] properties)
        {
            int index;
            if (_traits.TryGetValue(type, out index))
            {
                WriteU29((index << 2) | 0x01);
                return;
            }
            _traits.Add(type, _traits.Count);
            WriteU29((properties.Length << 4) | 0x03);
            WriteString(ClassName(type));
            foreach (PropertyInfo property in properties)
            {
                WriteString(property.Name);
            }
        }

        private static string ClassName(Type type)
        {
            return FluorineConfiguration.Instance.FluorineSettings.ClassMappings.GetCustomClass(type.FullName);
        }

        private bool WriteReference(object value)
        {
            int index;
            if (!_objects.TryGetValue(value, out index))
            {
                return false;
            }
            if (value is byte[])
            {
                _stream.WriteByte(0x0C);
            }
            else if (value is Array)
            {
                _stream.WriteByte(0x09);
            }
            else
            {
                _stream.WriteByte(0x0A);
            }
            WriteU29(index << 1);
            return true;
        }

        private void AddReference(object value)
        {
            _objects.Add(value, _objectCount++);
        }

        private void WriteExternalTraits(Type type)
        {
            int index;
            if (_traits.TryGetValue(type, out index))
            {
                WriteU29((index << 2) | 0x01);
                return;
            }
            _traits.Add(type, _traits.Count);
            WriteU29(0x07);
            WriteString(ClassName(type));
        }

        private void WriteString(string value)
        {
            int index;
            if (_strings.TryGetValue(value, out index))
            {
                WriteU29(index << 1);
                return;
            }
            // The empty string is always sent in full and takes no slot in the table.
            if (value.Length > 0)
            {
                _strings.Add(value, _strings.Count);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            WriteU29((bytes.Length << 1) | 0x01);
            _stream.Write(bytes, 0, bytes.Length);
        }

        private void WriteU29(int value)
        {
            if (value < 0 || value > 0x1FFFFFFF)
            {
                throw new ArgumentOutOfRangeException("value", "Out of the U29 range");
            }
            if (value < 0x80)
            {
                _stream.WriteByte((byte)value);
            }
            else if (value < 0x4000)
            {
                _stream.WriteByte((byte)((value >> 7) | 0x80));
                _stream.WriteByte((byte)(value & 0x7F));
            }
            else if (value < 0x200000)
            {
                _stream.WriteByte((byte)((value >> 14) | 0x80));
                _stream.WriteByte((byte)(((value >> 7) & 0x7F) | 0x80));
                _stream.WriteByte((byte)(value & 0x7F));
            }
            else
            {
                _stream.WriteByte((byte)((value >> 22) | 0x80));
                _stream.WriteByte((byte)(((value >> 15) & 0x7F) | 0x80));
                _stream.WriteByte((byte)(((value >> 8) & 0x7F) | 0x80));
                _stream.WriteByte((byte)value);
            }
        }

        private void WriteDouble(double value)
        {
            long bits = BitConverter.DoubleToInt64Bits(value);
            for (int shift = 56; shift >= 0; shift -= 8)
            {
                _stream.WriteByte((byte)(bits >> shift));
            }
        }

        /// <summary>
        /// Objects are the same reference only when they are the same instance, whatever Equals
        /// says (items are equal by Id).
        /// </summary>
        private class IdentityComparer : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
