/*
 * A patient's address, adding the owning patient and an AddressType to the base Address fields.
 * The type travels as its enum name through ReadUTF and WriteUTF.
 */
using System;
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class PatientAddress : Address
    {
        public virtual Patient Patient { get; set; }
        public virtual AddressType Type { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Patient = (Patient)input.ReadObject();
            string s = input.ReadUTF();
            // When no name is read, Type keeps its current value. A name not in AddressType, or an
            // empty string, makes Enum.Parse throw.
            if (s != null) { 
                Type = (AddressType)Enum.Parse(typeof(AddressType), s);
            }
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Patient);
            output.WriteUTF(Type.ToString());
        }
    }

    public enum AddressType
    {
        Contact, 
        Residential,
        Home,
        Correspondence,
        Main,
        Temporary,
        Visit
    }
}
