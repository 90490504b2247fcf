/*
 * Maps an audiometer wave type to the device tone switch type, ignoring whether it is sine or
 * warble; the rule table is built once in the static constructor.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.ViewModels;
using TeslaIntegration.Interfaces;

namespace ObdeVex.Modules.Audiometer.Tools
{
    public static class WaveTypeToToneSwitchTypeResolver
    {
        private static ValueResolver<ToneSwitchType, WaveType> resolver;

        static WaveTypeToToneSwitchTypeResolver()
        {
            resolver = new ValueResolver<ToneSwitchType, WaveType>();
            // Both continuous forms map to Continous, and both pulsed forms map to Pulse.
            resolver.Register(ToneSwitchType.Continous).AddRule(a => a == WaveType.SineContinous || a == WaveType.WarbleContinous);
            resolver.Register(ToneSwitchType.Pulse).AddRule(a => a == WaveType.SinePulse || a == WaveType.WarblePulse);
        }

        public static ToneSwitchType Resolve(WaveType waveType)
        {
            return resolver.ResolveFirstMatch(waveType);
        }
    }
}
