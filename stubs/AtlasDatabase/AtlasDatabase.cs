// Stand-in for the Atlas database SDK (the link to the Atlas host program, which is not here),
// written from its callers: the host's database is the in-memory common database stand-in.

using InMemoryCommonDatabase;
using SELDAVEX.Common.DatabaseInterface;

namespace IA.Database.AtlasDatabase
{
    /// <summary>
    /// The program's connection to Atlas: <see cref="Create"/> connects for an application id and
    /// <see cref="Instance"/> is the host's database. Create makes a connection when there is none
    /// and keeps one that is there (a test sets <see cref="Instance"/> to the host it prepared).
    /// </summary>
    public static class AtlasDatabase
    {
        public static IDatabase Instance { get; set; }

        public static void Create(string appGuid)
        {
            if (Instance != null)
            {
                return;
            }

            Instance = new InMemoryDatabase(DatabaseType.SQL);
        }
    }
}
