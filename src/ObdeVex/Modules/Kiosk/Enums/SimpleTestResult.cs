/*
 * A test outcome, which is either pass or refer.
 */
namespace ObdeVex.Modules.Kiosk.Enums
{
    public enum SimpleTestResult
    {
        Pass,
        Refer
    }
}
