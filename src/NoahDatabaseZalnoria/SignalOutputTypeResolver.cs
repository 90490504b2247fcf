/*
 * Maps an ear, a conduction type and an aided type to a signal output type. The rule table is
 * built on first use and kept in a static field for later calls. Each output type is registered
 * with a predicate over the triple, and Resolve returns the first registered output whose rule
 * matches. Air and free-field conduction both map to the air-conductor outputs when unaided and to
 * the free-field outputs when aided, while bone conduction ignores the aided type.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using HIMSA.AudioSession.Format502;

namespace NoahDatabaseZalnoria
{
    public static class SignalOutputTypeResolver
    {
        /// <summary>
        /// Built lazily by Resolve and then reused for every later call.
        /// </summary>
        private static ValueResolver<SignalOutput_Type, (Ear, ConductionType, AidedType)> resolver;

        public static SignalOutput_Type Resolve(Ear ear, ConductionType conductionType, AidedType aidedType)
        {
            if (resolver == null)
                resolver = CreateResolver();

            // Example: (Left, Bone, Aided) fails every air and free-field rule, because those
            // require Air or FreeField conduction, and first matches BoneConductorLeft.
            return resolver.ResolveFirstMatch((ear, conductionType, aidedType));
        }

        private static ValueResolver<SignalOutput_Type, (Ear, ConductionType, AidedType)> CreateResolver()
        {
            ValueResolver<SignalOutput_Type, (Ear, ConductionType, AidedType)> resolver = new ValueResolver<SignalOutput_Type, (Ear, ConductionType, AidedType)>();

            // Ear.Both is treated the same as Ear.Binaural in every binaural rule.
            resolver.Register(SignalOutput_Type.AirConductorBinaural).AddRule((param) =>
            {
                // For Air conduction, any aided value other than Aided, including Unaided, selects
                // the air-conductor output.
                if ((param.Item1 == Ear.Binaural || param.Item1 == Ear.Both) && param.Item2 == ConductionType.Air && param.Item3 != AidedType.Aided)
                    return true;
                return false;
            });
            resolver.Register(SignalOutput_Type.AirConductorLeft).AddRule((param) => param.Item1 == Ear.Left && param.Item2 == ConductionType.Air && param.Item3 != AidedType.Aided);
            resolver.Register(SignalOutput_Type.AirConductorRight).AddRule((param) => param.Item1 == Ear.Right && param.Item2 == ConductionType.Air && param.Item3 != AidedType.Aided);
            resolver.Register(SignalOutput_Type.FreeFieldBinaural).AddRule((param) =>
            {
                if ((param.Item1 == Ear.Binaural || param.Item1 == Ear.Both) && param.Item2 == ConductionType.Air && param.Item3 == AidedType.Aided)
                    return true;
                return false;
            });

            resolver.Register(SignalOutput_Type.FreeFieldLeft).AddRule((param) => param.Item1 == Ear.Left && param.Item2 == ConductionType.Air && param.Item3 == AidedType.Aided);
            resolver.Register(SignalOutput_Type.FreeFieldRight).AddRule((param) => param.Item1 == Ear.Right && param.Item2 == ConductionType.Air && param.Item3 == AidedType.Aided);
            
            // Bone rules do not test the aided type, so aided and unaided bone results map to the
            // same output.
            resolver.Register(SignalOutput_Type.BoneConductorBinaural).AddRule((param) => (param.Item1 == Ear.Binaural || param.Item1 == Ear.Both) && param.Item2 == ConductionType.Bone);
            resolver.Register(SignalOutput_Type.BoneConductorLeft).AddRule((param) => param.Item1 == Ear.Left && param.Item2 == ConductionType.Bone);
            resolver.Register(SignalOutput_Type.BoneConductorRight).AddRule((param) => param.Item1 == Ear.Right && param.Item2 == ConductionType.Bone);

            // AirConductorBinaural is registered again with a further rule: free-field conduction
            // tested unaided is reported as air-conductor output. Here the aided type must equal
            // Unaided exactly, unlike the Air rules above.
            resolver.Register(SignalOutput_Type.AirConductorBinaural).AddRule((param) => (param.Item1 == Ear.Binaural || param.Item1 == Ear.Both) && param.Item2 == ConductionType.FreeField && param.Item3 == AidedType.Unaided);
            resolver.Register(SignalOutput_Type.AirConductorLeft).AddRule((param) => param.Item1 == Ear.Left && param.Item2 == ConductionType.FreeField && param.Item3 == AidedType.Unaided);
            resolver.Register(SignalOutput_Type.AirConductorRight).AddRule((param) => param.Item1 == Ear.Right && param.Item2 == ConductionType.FreeField && param.Item3 == AidedType.Unaided);

            // Aided free-field conduction maps to the free-field outputs, just as aided Air
            // conduction does.
            resolver.Register(SignalOutput_Type.FreeFieldBinaural).AddRule((param) => (param.Item1 == Ear.Binaural || param.Item1 == Ear.Both) && param.Item2 == ConductionType.FreeField && param.Item3 == AidedType.Aided);
            resolver.Register(SignalOutput_Type.FreeFieldLeft).AddRule((param) => param.Item1 == Ear.Left && param.Item2 == ConductionType.FreeField && param.Item3 == AidedType.Aided);
            resolver.Register(SignalOutput_Type.FreeFieldRight).AddRule((param) => param.Item1 == Ear.Right && param.Item2 == ConductionType.FreeField && param.Item3 == AidedType.Aided);

            return resolver;
        }
    }
}
