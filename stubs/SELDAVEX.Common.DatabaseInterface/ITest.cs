// Stand-in for the SELDAVEX common database-interface library, written from its callers (parts 021, 007 and 008).

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// One test record of a session.
    /// </summary>
    public interface ITest
    {
        int Id { get; }
        ISession Session { get; }
        string Name { get; set; }
        byte[] Data { get; set; }
        string PublicData { get; set; }
        string Settings { get; set; }
        string PathologyInfo { get; set; }
        int EarSideId { get; }
        int StatusId { get; }
    }
}
