/*
 * Lists three answers, Abort, Retry and Ignore, for callers to switch on.
 */
namespace ObdeVex.Modules.Audiometer.Tests.Audiometer;

public enum ResultEnum
{
    Abort,
    Retry,
    Ignore
}
