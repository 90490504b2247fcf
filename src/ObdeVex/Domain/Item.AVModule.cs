/*
 * An AV module item that carries its current settings object and serialises it over AMF3 after the
 * base Item fields.
 */
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class AVModule : Item
    {
        public virtual AVModuleSettings CurrentSettings { get; set; }


        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);

            // The read order here must match the order in WriteExternal.
            CurrentSettings = (AVModuleSettings)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(CurrentSettings);
        }
    }
}
