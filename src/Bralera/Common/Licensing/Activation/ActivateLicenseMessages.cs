/*
 * Holds the user-facing text for activation outcomes and licence status as public static strings.
 * The static constructor validates the type with LicenseManager against the provider in the
 * attribute, then assigns every field. The runtime runs that constructor before the first read of
 * any field, so no message can be read unless validation succeeds.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Bralera.Common.Licensing.Activation
{
    [LicenseProvider(typeof(global::Licensing.KeyLicenseProvider))]
    public static class ActivateLicenseMessages
    {
        /// <summary>
        /// These fields are not readonly, so any caller can replace a message after initialisation,
        /// and the new value is shared by the whole process.
        /// </summary>
        public static string Active;
        public static string ConnectionToLicensingServerError;
        public static string FeatureLicenseExpired;
        public static string InvalidHardwareIdError;
        public static string InvalidLicenseError;
        public static string InvalidProductKeyError;
        public static string InvalidProductKeyLengthError;
        public static string NotActivated;
        public static string ProductKeyLengthToLongError;
        public static string ProductKeyLengthToShortError;
        public static string SupportContactMessage;
        public static string UnableToParseError;
        public static string UnknownError;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static ActivateLicenseMessages()
        {
            // If validation throws, the assignments below never run. The runtime then raises a
            // TypeInitializationException on this and every later access to the class.
            LicenseManager.Validate(typeof(ActivateLicenseMessages));

            SupportContactMessage = "Please contact Bralera support.";
            InvalidProductKeyError = "The product key you entered was empty or invalid.";
            InvalidLicenseError = "The license is invalid";
            ConnectionToLicensingServerError = "Failed to connect to the licensing server.";
            FeatureLicenseExpired = "License feature control has expired.";
            InvalidHardwareIdError = "This hardware has not been registered to this product key.";
            ProductKeyLengthToLongError = "Product key is too long.";
            ProductKeyLengthToShortError = "The entered key is too short.";
            InvalidProductKeyLengthError = "Product key needs to be 20 characters long";
            UnableToParseError = "Unable to parse or read the license. If license was recently changed please contact Bralera support.";
            UnknownError = "Unknown licensing error";
            Active = "Active";
            NotActivated = "Not Activated";
        }
    }
}
