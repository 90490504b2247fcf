/*
 * Contract for applying owner-password protection settings to a PDF file, returning whether it
 * succeeded.
 */
namespace ObdeVex.Modules.Common.Tools.Security;

public interface IPdfProtector
{
    bool TryToApplyProtectSettings(string filePath, string ownerPassword, ProtectPdfSettings settings);
}
