namespace ObdeVex.Modules.Common.Tools
{
    /// <summary>
    /// Names of the sections of the kiosk's configuration file (see the DefaultConfiguration
    /// resource), as handed to ICustomConfigurationManager.
    /// </summary>
    public static class CustomConfigurationSections
    {
        public const string Pin = "Pin";

        public const string Mailbox = "Mailbox";
    }
}
