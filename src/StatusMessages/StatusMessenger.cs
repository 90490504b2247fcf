/*
 * Shows license notices and gets status text through the shared provider. Each status method takes
 * the provider's lock and calls Validate on a new provider with fixed flags. GetStatusText and
 * BuildStatusText clear CachedStatus first and return it afterwards. TryReportStatus instead
 * reports whether Validate returned non-null.
 */
using System;
using Licensing;
using ConfigurationSource;
using MetadataHandles;

namespace StatusMessages
{
    internal class StatusMessenger
    {
        /// <summary>
        /// Receives the status string read after validation; it stays empty when nothing replaces
        /// it.
        /// </summary>
        internal static object CachedStatus = "";

        /// <summary>
        /// Both notice methods always return false after showing their message.
        /// </summary>
        public static bool ShowFirstNotice() { KeyLicenseProvider.ShowMessage(FeatureGate.GetString(11776)); return false; }
        public static bool ShowSecondNotice() { KeyLicenseProvider.ShowMessage(FeatureGate.GetString(11908)); return false; }
        public static string GetStatusText() { lock (KeyLicenseProvider.SyncRoot) { CachedStatus = ""; new KeyLicenseProvider().Validate(null, Type.GetTypeFromHandle(MetadataHandleResolver.GetTypeHandleFromToken(33554520)), null, true, false, true, false, "", "", null, false, false, false); return (string)CachedStatus; } }
        /// <summary>
        /// Same as GetStatusText, but the six flags are formatted by FormatFeatureFlags and passed
        /// as the first string argument.
        /// </summary>
        public static string BuildStatusText(bool option1, bool option2, bool option3, bool option4, bool option5, bool option6) { lock (KeyLicenseProvider.SyncRoot) { CachedStatus = ""; new KeyLicenseProvider().Validate(null, Type.GetTypeFromHandle(MetadataHandleResolver.GetTypeHandleFromToken(33554520)), null, true, false, true, false, KeyLicenseProvider.FormatFeatureFlags(option1, option2, option3, option4, option5, option6), "", null, false, false, false); return (string)CachedStatus; } }
        /// <summary>
        /// Passes the caller's text in that same string slot and returns true when Validate gives a
        /// non-null result; non-string input makes the cast throw.
        /// </summary>
        public static bool TryReportStatus(object statusText) { lock (KeyLicenseProvider.SyncRoot) { return new KeyLicenseProvider().Validate(null, Type.GetTypeFromHandle(MetadataHandleResolver.GetTypeHandleFromToken(33554520)), null, true, false, false, true, (string)statusText, "", null, false, false, false) != null; } }
    }
}
