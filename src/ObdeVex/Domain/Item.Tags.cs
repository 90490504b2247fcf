/*
 * A tag item attaching a text value to any owning Item, serialised over AMF3 after the base Item
 * fields. Patient finds its tags by the inherited TypeId.
 */
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class Tag : Item
    {
        public virtual Item Item { get; set; }
        public virtual string TagData { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);

            Item = (Item)input.ReadObject();
            TagData = (string)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Item);
            output.WriteObject(TagData);
        }
    }
}
