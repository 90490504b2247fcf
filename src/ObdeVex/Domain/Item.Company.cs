/*
 * Models an organisation hierarchy: OrganisationalItem holds a name, address and description, Site
 * and Company extend it, and Department hangs off a Company. Each class writes its own fields
 * after calling the base method, so the wire order is Item fields, then OrganisationalItem fields,
 * then the subclass fields, and reads must follow the same order. Company owns sets of sites and
 * departments, and AddSite wires both sides of the site link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluorineFx.AMF3;
using ObdeVex.Util;

namespace ObdeVex.Domain
{
    public class OrganisationalItem : Item
    {
        public virtual string Name { get; set; }
        public virtual Address Address { get; set; }
        public virtual string Description { get; set; }
        
        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Name = (string)input.ReadObject();
            Address = (Address)input.ReadObject();
            Description = (string)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Name);
            output.WriteObject(Address);
            output.WriteObject(Description);
        }
    }

    public class Site : OrganisationalItem
    {
        public virtual Company Company { get; set; }
        /// <summary>
        /// Gives "Company/Name", or just the company name when Name is empty. If Company is null,
        /// the exception is caught and "/" plus Name is returned instead.
        /// </summary>
        public override string ToString()
        {
            try
            {
                string result = Company.Name;
                if (!string.IsNullOrEmpty(Name))
                {
                    result += "/" + Name;
                }
                return result;
            }
            catch (Exception) {
                return "/" + Name;
            }
        }




        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Company = (Company)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Company);
        }
    }

    public class Company : OrganisationalItem
    {
        /// <summary>
        /// The collections start as empty hash sets, so members compare by Item Id and a site with
        /// an Id already present is not added twice.
        /// </summary>
        public Company()
        {
            Departments = new HashSet<Department>();
            Sites = new HashSet<Site>();
        }

        public virtual ICollection<Department> Departments { get; set; }
        public virtual ICollection<Site> Sites { get; set; }

        public virtual void AddSite(Site s)
        {
            // ReadList returns null for any stream value that is neither list type, which would
            // leave Sites null; this check recreates the set in that case.
            if (Sites == null)
            {
                Sites = new HashSet<Site>();
            }
            Sites.Add(s);
            s.Company = this;
        }

        public virtual Site GetSite(string location)
        {
            // Returns the first site whose Name equals location by ordinal comparison, or null. It
            // throws if Sites is null, unlike AddSite.
            return Sites.FirstOrDefault(s => s.Name == location);
        }


        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            // ReadList may hand back an UnspecifiedList placeholder, a List<T> or null, not a
            // HashSet.
            Departments = SimpleExternalizer.ReadList<Department>(input);
            Sites = SimpleExternalizer.ReadList<Site>(input);
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Departments);
            output.WriteObject(Sites);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Department : Item
    {
        public virtual string Name { get; set; }
        public virtual Company Company { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Name = (string)input.ReadObject();
            Company = (Company)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Name);
            output.WriteObject(Company);
        }
    }
}
