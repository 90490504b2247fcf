/*
 * Delegate signatures for handlers that receive an ATest and, in one case, a flag.
 */
namespace ObdeVex.Modules.Audiometer.Tests.Audiometer;

public delegate void ATestEvent(ATest test);

public delegate void ATestEventWithBoolean(ATest test, bool value);
