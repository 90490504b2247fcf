/*
 * Copies values from an object of the second type parameter onto a held target.
 */
namespace Bralera.DataProvider.CommonDB.Builders.CommonDbItemBuilderAbstract
{
    interface ICommonDdItemFiller<TSource, TTarget>
    {
        void With(TTarget source);
    }
}
