/*
 * Public output selector. Undefined = 0 is the default value, kept distinct from None = 1.
 */
namespace TeslaIntegration.TeslaHardware
{

    public enum Outputs
    {
        Undefined = 0,
        None = 1,
        AC1_Left = 2,
        AC1_Right = 3,
    };

}
