/*
 * Abstract base for records attached to a session, holding a title and raw byte data;
 * StoredDocument adds a file name. The Session setter keeps the session's Records set in step, the
 * same way Session.Patient does for patients.
 */
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{   
    public abstract class SessionRecord : Item
    {
        private Session _session;
        public virtual Session Session
        {
            get {
                return _session;
            }

            set
            {
                if (_session == value) return;
                if (_session != null)
                {
                    Session oldSession = _session;
                    _session = null;
                    oldSession.RemoveRecord(this);
                }
                _session = value;
                if (_session != null)
                {
                    _session.AddRecord(this);
                }
            }
        }

        public virtual byte[] Data { get; set; }

        public virtual string Title { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            // This goes through the setter, so reading also adds this record to the session's
            // Records.
            Session = (Session)input.ReadObject();
            object data = input.ReadObject();
            // Non-null data must arrive as a FluorineFx ByteArray, whose bytes are copied out with
            // ToArray. A null leaves Data unchanged.
            if (data != null) {
                ByteArray bf = (ByteArray)data;
                Data = bf.ToArray();

            }
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Session);
            output.WriteObject(Data);
        }
    }

    //docs (e.g. letters etc)
    public class StoredDocument : SessionRecord
    {
        public virtual string Filename { get; set; }
    }
}
