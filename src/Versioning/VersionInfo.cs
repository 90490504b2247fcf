namespace Versioning
{
    internal class VersionInfo
    {
        internal const string CurrentVersion = "2.0.0";
        /// <summary>
        /// Four parts against CurrentVersion's three, so compare parsed versions, not strings.
        /// </summary>
        internal const string PreviousVersion = "1.6.2.0";
    }
}
