// Stand-in for the FluorineFx library, written from its callers (part 037, ObdeVexDomain).

using System.Collections;
using System.Linq;

namespace FluorineFx.AMF3
{
    /// <summary>
    /// The Flex ArrayCollection: an externalizable object whose content is one AMF3 array.
    /// </summary>
    public class ArrayCollection : IEnumerable, IExternalizable
    {
        private object[] _items;

        public ArrayCollection()
        {
            _items = new object[0];
        }

        public ArrayCollection(IEnumerable source)
        {
            _items = source.Cast<object>().ToArray();
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public void ReadExternal(IDataInput input)
        {
            _items = (object[])input.ReadObject();
        }

        public void WriteExternal(IDataOutput output)
        {
            output.WriteObject(_items);
        }
    }
}
