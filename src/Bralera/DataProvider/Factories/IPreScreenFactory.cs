/*
 * Creates a new IPreScreen; the implementation decides its initial values.
 */
using Bralera.DataProvider.Model;

namespace Bralera.DataProvider.Factories
{
    public interface IPreScreenFactory
    {
        IPreScreen CreatePreScreen();
    }
}
