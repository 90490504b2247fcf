/*
 * Internal 16-bit event codes; default(Event) is 0, which matches no member.
 */
namespace TeslaIntegration.TeslaHardware
{
    enum Event : ushort
    {
        PatientResponse = 0x2505,
        Signal50Percent = 0x2506,
        SoundRoomMonitor = 0x2508,
        Plus20dB = 0x2510,
        Error = 0x3000,
    }
}
