namespace ObdeVex.Modules.Common.Tools.Security;

/// <summary>
/// How a PDF is protected: the password that opens it.
/// </summary>
public class ProtectPdfSettings
{
    public string UserPassword { get; set; }
}
