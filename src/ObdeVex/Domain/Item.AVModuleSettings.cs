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
            // The stream may give a ByteArray wrapper here rather than a byte[], so unwrap it
            // as SessionRecord does.
            object data = input.ReadObject();
            ByteArray byteArray = data as ByteArray;
            Data = byteArray != null ? byteArray.ToArray() : (byte[])data;
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);

            output.WriteObject(Module);
            output.WriteObject(Data);
        }
    }
}
