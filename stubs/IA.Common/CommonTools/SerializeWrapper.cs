// Stand-in for the IA in-house library, written from its caller (part 044).

using System.IO;
using System.Xml.Serialization;

namespace IA.Common.CommonTools
{
    /// <summary>
    /// Writes an object as XML (XmlSerializer) into bytes.
    /// </summary>
    public static class SerializeWrapper<T>
    {
        public static byte[] Save(T value)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
                return stream.ToArray();
            }
        }
    }
}
