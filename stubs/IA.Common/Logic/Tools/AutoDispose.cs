// Stand-in for the IA in-house library (not served here), written from its caller (part 047's TeslaFactory).

namespace IA.Common.Logic.Tools
{
    /// <summary>
    /// Library-wide cleanup after the device links are closed.
    /// </summary>
    public static class AutoDispose
    {
        /// <summary>
        /// The stand-in's links free what they hold when they are disposed, so nothing is left here.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
