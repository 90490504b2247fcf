using SELDAVEX.Common.DatabaseInterface;

namespace Bralera.DataProvider.CommonDB
{
    /// <summary>
    /// Creates empty sessions, with no Source and no TestGetter.
    /// </summary>
    public class SessionFactory : Factories.ISessionFactory
    {
        public Abstract.ISession CreateNewSession()
        {
            return new Session();
        }
    }
}
