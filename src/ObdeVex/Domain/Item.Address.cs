/*
 * A postal address item with seven optional text fields, an emptiness check, and AMF3 read and
 * write of those fields after the base Item fields. ReadExternal and WriteExternal handle the
 * fields in one fixed order, Address1 through Postcode with County before Country. PatientAddress
 * extends this by appending its own fields after them.
 */
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class Address : Item
    {
        public virtual string Address1 { get; set; }
        public virtual string Address2 { get; set; }
        public virtual string Address3 { get; set; }
        public virtual string City { get; set; }
        public virtual string County { get; set; }
        public virtual string Country { get; set; }
        public virtual string Postcode { get; set; }

		/// <summary>
		/// True only when all seven fields are null or empty; whitespace counts as content, so an
		/// address holding a single space is not empty.
		/// </summary>
		public virtual bool IsEmpty {
			get {
                return (string.IsNullOrEmpty(Address1)
                    && string.IsNullOrEmpty(Address2)
                    && string.IsNullOrEmpty(Address3)
                    && string.IsNullOrEmpty(City)
                    && string.IsNullOrEmpty(Country)
                    && string.IsNullOrEmpty(County)
                    && string.IsNullOrEmpty(Postcode));

			}
		}

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            // Each read casts straight to string, so any non-string value in the stream throws
            // InvalidCastException.
            Address1 = (string)input.ReadObject();
            Address2 = (string)input.ReadObject();
            Address3 = (string)input.ReadObject();
            City = (string)input.ReadObject();
            County = (string)input.ReadObject();
            Country = (string)input.ReadObject();
            Postcode = (string)input.ReadObject();   
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Address1);
            output.WriteObject(Address2);
            output.WriteObject(Address3);
            output.WriteObject(City);
            output.WriteObject(County);
            output.WriteObject(Country);
            output.WriteObject(Postcode);
        }
    }
}
