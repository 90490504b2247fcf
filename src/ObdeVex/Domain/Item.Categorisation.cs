/*
 * Categorisation ties a test to an integer type and value plus a text field and serialises them
 * over AMF3. CategorisationSummary groups a text summary with a patient and a test under a group
 * id, and it inherits only the base Item serialisation.
 */
using System;
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class Categorisation : Item
    {
        public virtual Test Test { get; set; }
        public virtual int CategorisationType { get; set; }
        public virtual int CategorisationValue { get; set; }
        public virtual string CategorisationTest { get; set; }

        public override void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            base.ReadExternal(input);
            Test = (Test)input.ReadObject();
            // These are unboxing casts, so the stream must hold boxed ints here; a null or any
            // other numeric type throws.
            CategorisationType = (int)input.ReadObject();
            CategorisationValue = (int)input.ReadObject();
            CategorisationTest = (string)input.ReadObject();
        }

        public override void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteObject(Test);
            output.WriteObject(CategorisationType);
            output.WriteObject(CategorisationValue);
            output.WriteObject(CategorisationTest);
        }
    }

    public class CategorisationSummary : Item
    {
        public virtual Guid CategorisationGroupId { get; set; }
        public virtual string Summary { get; set; }
        public virtual Patient Patient { get; set; }
        public virtual Test Test { get; set; }
    }
}
