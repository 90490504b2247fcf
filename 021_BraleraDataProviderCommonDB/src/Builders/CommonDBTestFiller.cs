using Bralera.DataProvider.CommonDB.Builders.CommonDbItemBuilderAbstract;
using SELDAVEX.Common.DatabaseInterface;

namespace Bralera.DataProvider.CommonDB.Builders
{
    /// <summary>
    /// Copies test fields onto a common-database test. EarSideId and StatusId are not written.
    /// </summary>
    class CommonDBTestFiller : CommonDBItemFiller<ITest, DataProvider.Abstract.ITest>
    {
        public static CommonDBTestFiller Fill(ITest target) => new CommonDBTestFiller(target);

        protected override void FillTarget(ref ITest target, DataProvider.Abstract.ITest source)
        {
            target.Name = source.Name;
            target.Data = source.Data;
            target.PublicData = source.PublicData;
            target.Settings = source.Settings;
            target.PathologyInfo = source.PathologyInfo;
        }

        private CommonDBTestFiller(ITest target)
        {
            this.target = target;
        }
    }
}
