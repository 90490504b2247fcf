/*
 * A patient item holding personal details, an active flag, gender and date of birth, plus
 * employments, sessions, addresses and tags, all serialised over AMF3 after the base Item fields.
 * The constructor seeds each collection with an empty hash set, so the Add methods work at once.
 * Tag1 to Tag3 are string views onto Tag entries keyed by the three TAG Guids and created on
 * demand through GetTag. AddSession and RemoveSession cooperate with Session.Patient so both sides
 * of the link stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluorineFx.AMF3;
using System.Xml.Serialization;
using ObdeVex.Util;

namespace ObdeVex.Domain
{
    public class Patient : Item, IExternalizable
    {
        /// <summary>
        /// These are the type ids that Tag1, Tag2 and Tag3 look up. Because they are public static
        /// fields, reassigning one changes which tag every patient's property reads.
        /// </summary>
        public static Guid TAG_1 = new Guid("1B0F6C23-0010-4CE8-B2CB-225E685EB75A");
        public static Guid TAG_2 = new Guid("C0293827-F19C-4E56-A44C-494DA817C28F");
        public static Guid TAG_3 = new Guid("83574296-BDAB-4E85-95BC-6A4199EF5769");
        public Patient()
        {
            Active = true;
            Gender = Gender.NotSpecified;
            Sessions = new HashSet<Session>();
            Addresses = new HashSet<PatientAddress>();
            Employments = new HashSet<Employment>();
            Tags = new HashSet<Tag>();
        }
        #region IExternalizable Members

        public virtual string Title { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string MiddleName { get; set; }
        public virtual string LastName { get; set; }
        public virtual bool Active { get; set; }
        public virtual string NHSNumber { get; set; }
        public virtual string PatientNumber { get; set; }
        public virtual Gender Gender { get; set; }
        public virtual DateTime? DOB { get; set; }
        public virtual ICollection<Employment> Employments { get; set; }
        public virtual ICollection<Session> Sessions { get; set; }
        public virtual ICollection<PatientAddress> Addresses { get; set; }
        public virtual ContactDetails ContactDetails { get; set; }
        /// <summary>
        /// Set to an empty set in the constructor like the other collections. GetTag creates it
        /// again if it has been set to null.
        /// </summary>
        public virtual ICollection<Tag> Tags { get; set; }
        [XmlIgnore]
        public virtual string Tag1
        {
            get
            {
                Tag t = GetTag(Patient.TAG_1, false);
                if (t != null)
                {
                    return t.TagData;
                }
                return "";
            }
            set
            {
                if (value == string.Empty)
                {
                    Tag t = GetTag(Patient.TAG_1, false);
                    if (t != null)
                    {
                        t.TagData = "";
                    }
                }
                else GetTag(Patient.TAG_1, true).TagData = value;
            }
        }

        [XmlIgnore]
        public virtual string Tag2
        {
            get
            {
                Tag t = GetTag(Patient.TAG_2, false);
                if (t != null)
                {
                    return t.TagData;
                }
                return "";
            }
            set
            {
                if (value == string.Empty)
                {
                    Tag t = GetTag(Patient.TAG_2, false);
                    if (t != null)
                    {
                        t.TagData = "";
                    }
                }
                else GetTag(Patient.TAG_2, true).TagData = value;
            }
        }

        [XmlIgnore]
        public virtual string Tag3
        {
            get
            {
                Tag t = GetTag(Patient.TAG_3, false);
                if (t != null)
                {
                    return t.TagData;
                }
                return "";
            }
            set
            {
                if (value == string.Empty)
                {
                    Tag t = GetTag(Patient.TAG_3, false);
                    if (t != null)
                    {
                        t.TagData = "";
                    }
                }
                else GetTag(Patient.TAG_3, true).TagData = value;
            }
        }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Title = (string)input.ReadObject();
            FirstName = (string)input.ReadObject();
            MiddleName = (string)input.ReadObject();
            LastName = (string)input.ReadObject();
            // This is an unboxing cast, so a null Active flag in the stream throws.
            Active = (Boolean)input.ReadObject();
            NHSNumber = (string)input.ReadObject();
            PatientNumber = (string)input.ReadObject();
            // Gender comes as its enum name string, written with WriteObject. Null or an empty
            // string keeps the current value, and an unknown name makes Enum.Parse throw.
            string g = (string)input.ReadObject();
            if (!string.IsNullOrEmpty(g)) {
                Gender = (Gender)Enum.Parse(typeof(Gender), g);
            }
            DOB = (DateTime?)input.ReadObject();
            // Each ReadList result replaces the constructor's empty set and may be null when the
            // stream value is neither list type.
            Employments = (ICollection<Employment>)SimpleExternalizer.ReadList<Employment>(input);
            Sessions = (ICollection<Session>)SimpleExternalizer.ReadList<Session>(input);
            Addresses = (ICollection<PatientAddress>)SimpleExternalizer.ReadList<PatientAddress>(input);
            ContactDetails = (ContactDetails)input.ReadObject();
            Tags = (ICollection<Tag>)SimpleExternalizer.ReadList<Tag>(input);
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Title);
            output.WriteObject(FirstName);
            output.WriteObject(MiddleName);
            output.WriteObject(LastName);
            output.WriteObject(Active);
            output.WriteObject(NHSNumber);
            output.WriteObject(PatientNumber);
            // Gender goes out as its name string, which is the form ReadExternal parses.
            output.WriteObject(Gender.ToString());
            output.WriteObject(DOB);
            // WriteList copies each collection into an ArrayCollection, so a null collection here
            // makes the List<T> constructor throw.
            SimpleExternalizer.WriteList<Employment>(output, Employments);
            SimpleExternalizer.WriteList<Session>(output, Sessions);
            SimpleExternalizer.WriteList<PatientAddress>(output, Addresses);
            output.WriteObject(ContactDetails);
            SimpleExternalizer.WriteList<Tag>(output, Tags);
        }

        #endregion

        #region Java implemented methods

        /// <summary>
        /// Adds the session only if it is not already present by Id, then points the session back
        /// here. Session.Patient's setter calls back into this method, and the Contains check plus
        /// the setter's equality guard stop the recursion.
        /// </summary>
        public virtual void AddSession(Session s)
        {
            if (!Sessions.Contains(s))
            {
                Sessions.Add(s);
            }
            if (s.Patient != this)
            {
                s.Patient = this;
            }
        }

        /// <summary>
        /// Removes the session first, then clears its patient only if it still points here. When
        /// this is called from Session.Patient's setter, the session has already nulled its field,
        /// so the second step is skipped.
        /// </summary>
        public virtual void RemoveSession(Session s)
        {
            Sessions.Remove(s);
            if (s.Patient == this)
            {
                s.Patient = null;
            }
        }

        public override string ToString()
        {
            // For example, LastName "B", FirstName "A", MiddleName "M" and Title "T" give "B, A M
            // (T)". Null first or last names concatenate as empty strings.
            string s = LastName + ", " + FirstName;
            if (!string.IsNullOrEmpty(MiddleName)) {
                s += " " + MiddleName;
            }
            if (!string.IsNullOrEmpty(Title)) { 
                s += " (" + Title + ")";
            }
            return s;
        }

        /// <summary>
        /// There is no Contains check here; the hash set ignores an employment whose Id is already
        /// present, and the back-reference is set either way.
        /// </summary>
        public virtual void AddEmployment(Employment e)
        {
            Employments.Add(e);
            e.Patient = this;
        }

        public virtual void RemoveEmployment(Employment e)
        {
            // A null employment is ignored.
            if (e == null) return;
            Employments.Remove(e);
            e.Patient = null;
        }

        /// <summary>
        /// Throws when DOB is unset; otherwise returns whole years from DOB to now through
        /// Utils.yearsBetween, with times of day ignored.
        /// </summary>
        public virtual int GetAge(DateTime now)
        {
            if (!DOB.HasValue)
            {
                throw new Exception("Patient has no date of birth");
            }           
            return Utils.yearsBetween(DOB.Value, now);
        }

        /// <summary>
        /// Returns the first address of the given type, or null. If several addresses share a type,
        /// which one is returned depends on the set's enumeration order.
        /// </summary>
        public virtual PatientAddress GetAddress(AddressType type)
        {
            if (Addresses == null)
            {
                return null;
            }
            return Addresses.FirstOrDefault(pa => pa.Type == type);
        }

        /// <summary>
        /// Recreates Tags if it is null, then finds the tag whose TypeId matches. With create set,
        /// a missing tag is added, keyed on TagId and owned by this patient; without it, a missing
        /// tag yields null.
        /// </summary>
        protected virtual Tag GetTag(Guid TagId, bool create=false)
        {
            if (Tags == null)
            {
                Tags = new HashSet<Tag>();
            }

            Tag tag = Tags.FirstOrDefault(tv => tv.TypeId == TagId);

            if (create && tag == null)
            {
                tag = new Tag();
                tag.TypeId = TagId;
                tag.Item = this;
                Tags.Add(tag);
            }

            return tag;
        }

        /// <summary>
        /// Like AddEmployment, the set drops a duplicate Id, and the address's Patient is set
        /// regardless.
        /// </summary>
        public virtual void AddAddress(PatientAddress patientAddress)
        {
            Addresses.Add(patientAddress);
            patientAddress.Patient = this;
        }
        #endregion
    }
}
