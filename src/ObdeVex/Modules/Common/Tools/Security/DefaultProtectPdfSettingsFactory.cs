namespace ObdeVex.Modules.Common.Tools.Security
{
    /// <summary>
    /// The default protection: no user password, so the file opens without asking.
    /// </summary>
    public class DefaultProtectPdfSettingsFactory : IProtectPdfSettingsFactory
    {
        public ProtectPdfSettings GetSettings()
        {
            return new ProtectPdfSettings();
        }
    }
}
