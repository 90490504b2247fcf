/*
 * Fill is the only way to get a filler from outside the class, because the constructor is private.
 * The target is kept in the inherited target field, and FillTarget writes five properties from a
 * provider test onto it.
 */
using Bralera.DataProvider.CommonDB.Builders.CommonDbItemBuilderAbstract;
using SELDAVEX.Common.DatabaseInterface;

namespace Bralera.DataProvider.CommonDB.Builders
{
    /// <summary>
    /// Copies test fields onto a common-database test. EarSideId and StatusId are not written.
    /// </summary>
    class CommonDBTestFiller : CommonDBItemFiller<SELDAVEX.Common.DatabaseInterface.ITest, Bralera.DataProvider.ITest>
    {
        public static CommonDBTestFiller Fill(SELDAVEX.Common.DatabaseInterface.ITest target) => new CommonDBTestFiller(target);

        /// <summary>
        /// Each source value goes straight to the target's setter, null included, so an unset
        /// source field is passed on as null rather than skipped.
        /// </summary>
        protected override void FillTarget(ref SELDAVEX.Common.DatabaseInterface.ITest target, Bralera.DataProvider.ITest source)
        {
            target.Name = source.Name;
            target.Data = source.Data;
            target.PublicData = source.PublicData;
            target.Settings = source.Settings;
            target.PathologyInfo = source.PathologyInfo;
        }

        /// <summary>
        /// Private, so callers must go through Fill.
        /// </summary>
        private CommonDBTestFiller(SELDAVEX.Common.DatabaseInterface.ITest target)
        {
            this.target = target;
        }
    }
}
