/*
 * Base for fillers: a subclass stores the record in target, and With hands that target and each
 * source to FillTarget.
 */
namespace Bralera.DataProvider.CommonDB.Builders.CommonDbItemBuilderAbstract
{
    abstract class CommonDBItemFiller<TTarget, TSource> : ICommonDdItemFiller<TTarget, TSource>
    {
        protected TTarget target;

        protected abstract void FillTarget(ref TTarget target, TSource source);

        public void With(TSource source) => FillTarget(ref target, source);
    }
}
