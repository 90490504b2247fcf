// Stand-in for the FluorineFx library, written from its callers (parts 037, ObdeVexDomain, and 007, ObdeVexModel).

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FluorineFx.Configuration;

namespace FluorineFx.AMF3
{
    /// <summary>
    /// Reads AMF3 from a stream: what DataOutput writes. An AMF3 array comes back as object[],
    /// a ByteArray as ByteArray, a date as a local DateTime, and an object as a new instance of the
    /// .NET type named by its class name (mapped back through the class mappings of the FluorineFx
    /// configuration), found in the loaded assemblies: an externalizable one reads its content, a
    /// typed one gets its named properties set. The object goes into the reference table before its
    /// content is read, so links back to it resolve.
    /// </summary>
    public class DataInput : IDataInput
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly Stream _stream;
        private readonly List<string> _strings = new List<string>();
        private readonly List<object> _objects = new List<object>();
        private readonly List<Traits> _traits = new List<Traits>();

        public DataInput(Stream stream)
        {
            _stream = stream;
        }

        public string ReadUTF()
        {
            int length = (ReadByte() << 8) | ReadByte();
            return Encoding.UTF8.GetString(ReadBytes(length));
        }

        public int ReadInt()
        {
            return (ReadByte() << 24) | (ReadByte() << 16) | (ReadByte() << 8) | ReadByte();
        }

        public object ReadObject()
        {
            int marker = ReadByte();
            switch (marker)
            {
                case 0x00:
                case 0x01:
                    return null;
                case 0x02:
                    return false;
                case 0x03:
                    return true;
                case 0x04:
                    // Sign-extend the 29-bit value.
                    return (ReadU29() << 3) >> 3;
                case 0x05:
                    return ReadDouble();
                case 0x06:
                    return ReadString();
                case 0x08:
                    return ReadDate();
                case 0x09:
                    return ReadArray();
                case 0x0A:
                    return ReadExternalizable();
                case 0x0C:
                    return ReadByteArray();
                default:
                    throw new NotSupportedException("AMF3 marker " + marker + " is not supported");
            }
        }

        private object ReadDate()
        {
            int header = ReadU29();
            if ((header & 0x01) == 0)
            {
                return _objects[header >> 1];
            }
            object date = Epoch.AddMilliseconds(ReadDouble()).ToLocalTime();
            _objects.Add(date);
            return date;
        }

        private object ReadArray()
        {
            int header = ReadU29();
            if ((header & 0x01) == 0)
            {
                return _objects[header >> 1];
            }
            object[] array = new object[header >> 1];
            _objects.Add(array);
            if (ReadString().Length > 0)
            {
                throw new NotSupportedException("AMF3 arrays with named entries are not supported");
            }
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = ReadObject();
            }
            return array;
        }

        private object ReadByteArray()
        {
            int header = ReadU29();
            if ((header & 0x01) == 0)
            {
                return _objects[header >> 1];
            }
            ByteArray bytes = new ByteArray(ReadBytes(header >> 1));
            _objects.Add(bytes);
            return bytes;
        }

        private object ReadExternalizable()
        {
            int header = ReadU29();
            if ((header & 0x01) == 0)
            {
                return _objects[header >> 1];
            }
            Traits traits;
            if ((header & 0x02) == 0)
            {
                traits = _traits[header >> 2];
            }
            else if ((header & 0x07) == 0x07)
            {
                traits = new Traits { ClassName = ReadString(), Externalizable = true };
                _traits.Add(traits);
            }
            else if ((header & 0x0F) == 0x03)
            {
                traits = new Traits { ClassName = ReadString(), Names = new string[header >> 4] };
                for (int i = 0; i < traits.Names.Length; i++)
                {
                    traits.Names[i] = ReadString();
                }
                _traits.Add(traits);
            }
            else
            {
                throw new NotSupportedException("Dynamic AMF3 objects are not supported");
            }
            Type type = FindType(FluorineConfiguration.Instance.FluorineSettings.ClassMappings.GetType(traits.ClassName));
            object value = Activator.CreateInstance(type);
            _objects.Add(value);
            if (traits.Externalizable)
            {
                ((IExternalizable)value).ReadExternal(this);
                return value;
            }
            foreach (string name in traits.Names)
            {
                object item = ReadObject();
                PropertyInfo property = type.GetProperty(name);
                if (property != null)
                {
                    property.SetValue(value, ToType(item, property.PropertyType));
                }
            }
            return value;
        }

        /// <summary>
        /// A wire value as the type of the property it goes to: Guids come as strings, numbers may
        /// come as another number type.
        /// </summary>
        private static object ToType(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(Guid))
            {
                return Guid.Parse((string)value);
            }
            if (target.IsEnum)
            {
                return Enum.ToObject(target, value);
            }
            if (target == typeof(byte[]) && value is ByteArray)
            {
                return ((ByteArray)value).ToArray();
            }
            return Convert.ChangeType(value, target);
        }

        private class Traits
        {
            public string ClassName;
            public bool Externalizable;
            public string[] Names;
        }

        private static Type FindType(string className)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(className))
                .FirstOrDefault(t => t != null);
            if (type == null)
            {
                throw new TypeLoadException("No loaded type is named " + className);
            }
            return type;
        }

        private string ReadString()
        {
            int header = ReadU29();
            if ((header & 0x01) == 0)
            {
                return _strings[header >> 1];
            }
            string value = Encoding.UTF8.GetString(ReadBytes(header >> 1));
            if (value.Length > 0)
            {
                _strings.Add(value);
            }
            return value;
        }

        private int ReadU29()
        {
            int value = 0;
            for (int i = 0; i < 3; i++)
            {
                int b = ReadByte();
                if ((b & 0x80) == 0)
                {
                    return (value << 7) | b;
                }
                value = (value << 7) | (b & 0x7F);
            }
            return (value << 8) | ReadByte();
        }

        private double ReadDouble()
        {
            long bits = 0;
            for (int i = 0; i < 8; i++)
            {
                bits = (bits << 8) | (long)ReadByte();
            }
            return BitConverter.Int64BitsToDouble(bits);
        }

        private int ReadByte()
        {
            int b = _stream.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException();
            }
            return b;
        }

        private byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = _stream.Read(bytes, done, count - done);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }
                done += read;
            }
            return bytes;
        }
    }
}
