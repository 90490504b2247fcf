using Bralera.DataProvider.Factories;

namespace Bralera.DataProvider.CommonDB
{
    /// <summary>
    /// Creates tests with no Source.
    /// </summary>
    public class TestFactory : ITestFactory
    {
        public Bralera.DataProvider.ITest CreateNewTest()
        {
            return new Test();
        }
    }
}
