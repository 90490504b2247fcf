/*
 * Lists the three states the license feature expiration checker timer can be in.
 */
namespace Bralera.Common.Licensing.Model
{
	public enum LicenseFeatureExpirationCheckerTimerState
	{
		CheckingFeatureExpiration,
		AwaitingFinalNotification,
		AwaitingRestart
	}
}
