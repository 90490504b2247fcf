// Stand-in for the SELDAVEX common database-interface library, written from its callers (parts 021 and 007).

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// The engine behind a common database.
    /// </summary>
    public enum DatabaseType
    {
        SQLite,
        SQL
    }

    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
