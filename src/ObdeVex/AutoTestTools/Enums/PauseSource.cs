/*
 * Marks what caused a pause: an exceeded noise limit or the controller.
 */
namespace ObdeVex.AutoTestTools.Enums
{
    internal enum PauseSource
    {
        NoiseLimitExceeded,
        Controller,
    }
}
