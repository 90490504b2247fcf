/*
 * A device item identified by serial number and type, with an optional calibration date and its
 * calibration records, serialised over AMF3 after the base Item fields.
 */
using System;
using System.Collections.Generic;
using FluorineFx.AMF3;
using ObdeVex.Util;

namespace ObdeVex.Domain
{
    public class Device : Item
    {
        public virtual string SerialNumber { get; set; }

        public virtual string Type { get; set; }

        public virtual DateTime? CalibrationDate { get; set; }

        public virtual ICollection<CalibrationRecord> Calibrations { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            SerialNumber = (string)input.ReadObject();
            Type = (string)input.ReadObject();
            // The cast to DateTime? lets a null in the stream clear the date instead of throwing.
            CalibrationDate = (DateTime?)input.ReadObject();
            // ReadList may return null, an empty placeholder list or a List<T>.
            Calibrations = (ICollection<CalibrationRecord>)SimpleExternalizer.ReadList<CalibrationRecord>(input);
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(SerialNumber);
            output.WriteObject(Type);
            output.WriteObject(CalibrationDate);
            output.WriteObject(Calibrations);
        }
    }
}
