/*
 * Creates empty CommonDB sessions, which have no Source or TestGetter until these are set.
 */
using SELDAVEX.Common.DatabaseInterface;

namespace Bralera.DataProvider.CommonDB
{
    public class SessionFactory : Factories.ISessionFactory
    {
        public Bralera.DataProvider.ISession CreateNewSession()
        {
            return new Session();
        }
    }
}
