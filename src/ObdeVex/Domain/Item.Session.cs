/*
 * A session belonging to one patient, with a date, notes, status, recall date and a set of session
 * records, serialised over AMF3 after the base Item fields. The Patient and Records links are kept
 * two-way: the Patient setter and AddRecord and RemoveRecord call into Patient and SessionRecord
 * so each side mirrors the other.
 */
using System;
using System.Collections.Generic;
using FluorineFx.AMF3;
using ObdeVex.Util;

namespace ObdeVex.Domain
{
    public class Session : Item
    {
        public virtual DateTime Date { get; set; }

        public virtual string Notes { get; set; }

        private Patient _patient;
        public virtual Patient Patient
        {
            get
            {
                return _patient;
            }
            set
            {
                // The equality guard ends the mutual recursion with Patient.AddSession. The old
                // patient field is nulled before RemoveSession is called, so that method does not
                // set this session's Patient back to null.
                if (_patient == value) return;
                if (_patient != null)
                {
                    Patient oldPatient = _patient;
                    _patient = null;
                    oldPatient.RemoveSession(this);
                }
                _patient = value;
                if (_patient != null)
                {
                    _patient.AddSession(this);
                }
            }
        }

        public virtual DateTime? RecallDate { get; set; }

        private ICollection<SessionRecord> records;
        public virtual ICollection<SessionRecord> Records
        {
            get
            {
                // The set is created lazily, so Records is never null when read, even after it has
                // been set to null.
                if (records == null)
                {
                    records = new HashSet<SessionRecord>();
                }

                return records;
            }
            set { records = value; }
        }

        public virtual string Status { get; set; }

        public virtual void AddRecord(SessionRecord record)
        {
            // This mirrors Patient.AddSession: the Contains check and the Session setter's guard
            // keep the two-way link from looping.
            if (!Records.Contains(record))
            {
                Records.Add(record);
            }
            if (record.Session != this)
            {
                record.Session = this;
            }
        }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Date = (DateTime)input.ReadObject();
            // Assigning through the setter also registers this session with the patient that was
            // read, via AddSession.
            Patient = (Patient)input.ReadObject();
            Records = (ICollection<SessionRecord>)SimpleExternalizer.ReadList<SessionRecord>(input);
            Status = (string)input.ReadObject();
            RecallDate = (DateTime?)input.ReadObject();
            Notes = (string)input.ReadObject();
        }

        public virtual void RemoveRecord(SessionRecord record)
        {
            Records.Remove(record);
            if (record.Session == this)
            {
                record.Session = null;
            }
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Date);
            output.WriteObject(Patient);
            output.WriteObject(Records);
            output.WriteObject(Status);
            output.WriteObject(RecallDate);
            output.WriteObject(Notes);
        }
    }
}
