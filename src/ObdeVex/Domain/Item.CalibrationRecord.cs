/*
 * A calibration record linking a device to a calibration date, serialised over AMF3 after the base
 * Item fields.
 */
using System;
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class CalibrationRecord : Item
    {
        Device Device { get; set; }
        DateTime CalibratedDate { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Device = (Device)input.ReadObject();
            // This is an unboxing cast, so a null date in the stream throws rather than becoming a
            // default value.
            CalibratedDate = (DateTime)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Device);
            output.WriteObject(CalibratedDate);
        }
    }
}
