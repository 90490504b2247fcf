/*
 * Turns a CommonDB test record into this library's Test. It copies seven fields and keeps the
 * record as Source so later updates can write back to it. FromCommonDbTest does all the copying;
 * Build only returns the filled object.
 */
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.CommonDB.Builders
{
    public interface ITestBuilderFinalizer
    {
        ITest Build();
    }

    public class TestBuilder : ITestBuilderFinalizer
    {
        private Test target;

        public static ITestBuilderFinalizer FromCommonDbTest(SELDAVEX.Common.DatabaseInterface.ITest source)
        {
            return new TestBuilder()
            {
                target = new Test()
                {
                    Source = source,
                    Name = source.Name,
                    Data = source.Data,
                    EarSideId = source.EarSideId,
                    PathologyInfo = source.PathologyInfo,
                    PublicData = source.PublicData,
                    Settings = source.Settings,
                    StatusId = source.StatusId
                }
            };
        }

        public ITest Build() => target;
    }
}
