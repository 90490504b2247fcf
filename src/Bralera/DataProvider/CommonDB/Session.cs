/*
 * Session model for the CommonDB provider whose tests load lazily. The first read of Tests calls
 * TestGetter and caches the result, and later reads return the cached array. Source links the
 * session to its stored record for updates.
 */
using System;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.CommonDB
{
    public interface IDynamicTestsGetter : Bralera.DataProvider.ISession
    {
        Bralera.DataProvider.ITest[] Tests { get; }
    }

    public class Session : IDynamicTestsGetter
    {
        Bralera.DataProvider.ITest[] tests;

        internal Session()
        {
        }

        public DateTime CreateDate { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public Guid ModuleId { get; set; }
        public string Name { get; set; }
        public Bralera.DataProvider.ITest[] Tests
        {
            get
            {
                // If TestGetter is unset, the first read throws NullReferenceException; a getter
                // that returns null is called again on the next read.
                if (tests is null)
                {
                    tests = TestGetter();
                }

                return tests;
            }
        }
        public DateTime UpdateDate { get; set; }
        public SELDAVEX.Common.DatabaseInterface.ISession Source { get; internal set; }
        public Func<ITest[]> TestGetter { get; internal set; }
    }
}
