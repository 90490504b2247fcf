namespace ObdeVex.Modules.Common.Printing
{
    /// <summary>
    /// Settings that a caller hands to a printout view provider in place of the stored printout
    /// settings; each provider reads the kind it knows.
    /// </summary>
    public interface IPrintoutSettingsOverride
    {
    }
}
