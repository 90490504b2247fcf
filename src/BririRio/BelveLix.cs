/*
 * Identifies a box by its serial number alone: instances with equal SerialNumber are equal and
 * hash alike, and a null serial hashes to 0.
 */
using Newtonsoft.Json;

namespace BririRio
{
    public class BelveLix
    {
        public string SerialNumber
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            return (obj as BelveLix)?.SerialNumber == SerialNumber;
        }

        public override int GetHashCode()
        {
            if (SerialNumber != null)
            {
                return SerialNumber.GetHashCode();
            }
            return 0;
        }
    }
}
