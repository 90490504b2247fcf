/*
 * Creates a new ITest; the implementation decides its initial values.
 */
using System;

namespace Bralera.DataProvider.Factories
{
    public interface ITestFactory
    {
        ITest CreateNewTest();
    }
}
