/*
 * An employment record for a patient holding a position, organisation, department and start and
 * end dates. It also exposes Company and Site views derived from the organisation, which may be
 * either a Site or a Company; the two getters unpick it.
 */
using System;
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class Employment : Item
    {
        public virtual Patient Patient { get; set; }
        public virtual string Position { get; set; }
        public virtual OrganisationalItem Organisation { get; set; }
        public virtual Department Department { get; set; }
        public virtual DateTime? StartDate { get; set; }
        public virtual DateTime? EndDate { get; set; }
        public virtual string LeavingReason { get; set; }

        public virtual Company Company { 
            get {
                // A Site yields its parent company. Anything else is cast to Company, so null
                // gives null, and an OrganisationalItem that is neither a Site nor a Company
                // throws InvalidCastException.
                if (Organisation is Site)
                    return ((Site)Organisation).Company;
                else
                    return (Company)Organisation;
            }
        }

        public virtual Site Site { 
            get {
                // Returns null when the organisation is a Company or is unset.
                if (Organisation is Site)
                    return (Site)Organisation;
                else
                    return null;
            }
        }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Patient = (Patient)input.ReadObject();
            Position = (string)input.ReadObject();
            Organisation = (OrganisationalItem)input.ReadObject();
            Department = (Department)input.ReadObject();
            // The nullable casts let both dates arrive as null in the stream.
            StartDate = (DateTime?)input.ReadObject();
            EndDate = (DateTime?)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Patient);
            output.WriteObject(Position);
            output.WriteObject(Organisation);
            output.WriteObject(Department);
            output.WriteObject(StartDate);
            output.WriteObject(EndDate);
        }
    }
}
