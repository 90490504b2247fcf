/*
 * Public; WARBLE_SINUS = 0 is the default, then WARBLE_TRIANGLE is 1 and WARBLE_SQUARE is 2.
 */
namespace TeslaIntegration.TeslaHardware
{
    public enum WarbleType
    {
        WARBLE_SINUS = 0,
        WARBLE_TRIANGLE,
        WARBLE_SQUARE
    }
}
