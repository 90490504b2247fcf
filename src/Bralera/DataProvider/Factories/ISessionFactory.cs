/*
 * Creates a new ISession; the implementation decides its initial values.
 */
namespace Bralera.DataProvider.Factories
{
    public interface ISessionFactory
    {
        ISession CreateNewSession();
    }
}
