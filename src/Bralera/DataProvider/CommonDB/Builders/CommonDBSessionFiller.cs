/*
 * Copies the six descriptive fields of a session in this library onto a CommonDB session record,
 * through the generic filler base. Fill wraps the record and With copies the values onto it
 * without saving, so callers call Save themselves.
 */
using Bralera.DataProvider.CommonDB.Builders.CommonDbItemBuilderAbstract;
using SELDAVEX.Common.DatabaseInterface;

namespace Bralera.DataProvider.CommonDB.Builders
{
    class CommonDBSessionFiller : CommonDBItemFiller<SELDAVEX.Common.DatabaseInterface.ISession ,Bralera.DataProvider.ISession>
    {
        public CommonDBSessionFiller(SELDAVEX.Common.DatabaseInterface.ISession target)
        {
            this.target = target;
        }

        public static CommonDBSessionFiller Fill(SELDAVEX.Common.DatabaseInterface.ISession target) => new CommonDBSessionFiller(target);

        /// <summary>
        /// A null target or source throws NullReferenceException at the first assignment.
        /// </summary>
        protected override void FillTarget(ref SELDAVEX.Common.DatabaseInterface.ISession target, Bralera.DataProvider.ISession source)
        {
            target.Name = source.Name;
            target.Description = source.Description;
            target.Image = source.Image;
            target.ModuleId = source.ModuleId;
            target.CreateDate = source.CreateDate;
            target.UpdateDate = source.UpdateDate;
        }
    }
}
