/*
 * A contact details item holding email, telephone and mobile strings, serialised over AMF3 in that
 * order after the base Item fields.
 */
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class ContactDetails : Item, IExternalizable
    {
        #region IExternalizable Members

        public virtual string Email { get; set; }
        public virtual string Telephone { get; set; }
        public virtual string Mobile { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            // These cast directly to string, so the three values must arrive as strings or null,
            // in the same order WriteExternal uses.
            Email = (string)input.ReadObject();
            Telephone = (string)input.ReadObject();
            Mobile = (string)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);

            output.WriteObject(Email);
            output.WriteObject(Telephone);
            output.WriteObject(Mobile);
        }

        #endregion
    }
}
