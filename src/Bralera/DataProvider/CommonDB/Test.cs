/*
 * Test model for the CommonDB provider whose identity follows its stored record. Two tests are
 * equal when their Source is the same reference, and the hash code comes from Source. A test
 * without a Source falls back to reference identity.
 */
using SELDAVEX.Common.DatabaseInterface;

namespace Bralera.DataProvider.CommonDB
{
    public class Test : Bralera.DataProvider.ITest
    {
        internal Test()
        {
        }

        public byte[] Data { get; set; }
        public int EarSideId { get; set; }
        public string Name { get; set; }
        public string PathologyInfo { get; set; }
        public string PublicData { get; set; }
        public string Settings { get; set; }
        public int StatusId { get; set; }
        public SELDAVEX.Common.DatabaseInterface.ITest Source { get; internal set; }

        public override bool Equals(object obj)
        {
            if (obj is Test test)
            {
                if (Source != null)
                {
                    return test.Source == Source;
                }
                else
                {
                    // test == this compares references, since Test declares no == operator.
                    return test == this;
                }
            }

            return false;
        }

        /// <summary>
        /// Setting Source changes the hash code, so a test used as a hash key before it was stored
        /// can no longer be found under that key.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.Source != null)
            {
                return Source.GetHashCode();
            }

            return base.GetHashCode();
        }
    }
}
