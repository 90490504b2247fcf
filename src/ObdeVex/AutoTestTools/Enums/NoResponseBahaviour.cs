/*
 * Names two behaviours for a missing response: skip the frequency or stop the test.
 */
namespace ObdeVex.AutoTestTools.Enums
{
    public enum NoResponseBahaviour
    {
        SkipFrequency,
        StopTest,
    }
}
