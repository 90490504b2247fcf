using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class AVModuleSettings : Item
    {
        public virtual AVModule Module { get; set; }
        /// <summary>
        /// Opaque payload written as a byte array.
        /// </summary>
        public virtual byte[] Data { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);

            Module = (AVModule)input.ReadObject();
            // Cast straight to byte[]. The stream must therefore give a byte[] here rather than a
            // ByteArray wrapper, which SessionRecord unwraps instead.
            Data = (byte[])input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);

            output.WriteObject(Module);
            output.WriteObject(Data);
        }
    }
}
