/*
 * Contract for obtaining the settings used when protecting PDF files.
 */
namespace ObdeVex.Modules.Common.Tools.Security;

public interface IProtectPdfSettingsFactory
{
    ProtectPdfSettings GetSettings();
}
