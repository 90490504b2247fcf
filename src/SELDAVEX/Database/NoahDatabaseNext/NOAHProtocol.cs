using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// The protocol of a Noah session; Noah keeps none, so it holds nothing.
    /// </summary>
    public class NOAHProtocol : IProtocol
    {
    }
}
