/*
 * Hands out a new, empty TaldeTecTest on each call; nothing is stored or filled in here.
 */
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.Factories;

namespace Bralera.DataProvider.TaldeTec.Factories
{
    public class AmpliTestFactory : ITestFactory
    {
        public ITest CreateNewTest()
        {
            return new TaldeTecTest();
        }
    }
}
