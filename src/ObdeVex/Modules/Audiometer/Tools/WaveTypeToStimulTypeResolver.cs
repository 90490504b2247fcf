/*
 * Maps an audiometer wave type to the device stimulus type, ignoring whether the tone is
 * continuous or pulsed; the rule table is built once in the static constructor.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.ViewModels;
using TeslaIntegration.Interfaces;

namespace ObdeVex.Modules.Audiometer.Tools
{
    public static class WaveTypeToStimulTypeResolver
    {
        private static ValueResolver<StimuliType, WaveType> resolver;

        static WaveTypeToStimulTypeResolver()
        {
            resolver = new ValueResolver<StimuliType, WaveType>();
            // Both warble forms map to WarbleTone, and both sine forms map to PureTone.
            resolver.Register(StimuliType.WarbleTone).AddRule(a => a == WaveType.WarbleContinous || a == WaveType.WarblePulse);
            resolver.Register(StimuliType.PureTone).AddRule(a => a == WaveType.SineContinous || a == WaveType.SinePulse);
        }

        public static TeslaIntegration.Interfaces.StimuliType Resolve(WaveType waveType)
        {
            return resolver.ResolveFirstMatch(waveType);
        }
    }
}
