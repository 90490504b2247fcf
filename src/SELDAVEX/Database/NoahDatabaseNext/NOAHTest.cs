using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// A test of a Noah session, kept in the session's actions when the session is saved.
    /// </summary>
    public class NOAHTest : ITest
    {
        public NOAHTest(string name)
        {
            Name = name;
        }

        public int Id { get; }

        public ISession Session { get; }

        public string Name { get; set; }

        public byte[] Data { get; set; }

        public string PublicData { get; set; }

        public string Settings { get; set; }

        public string PathologyInfo { get; set; }

        public int EarSideId { get; set; }

        public int StatusId { get; set; }
    }
}
