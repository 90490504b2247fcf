/*
 * A reflex curve: points stamped with time, their compliance unit, and a settable flag for whether
 * it holds data.
 */
namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface IReflexCrv
    {
        IReflexPoint[] ReflexPoints
        {
            get;
        }

        IComplUnit ComplUnit
        {
            get;
        }

        bool CurveHasData
        {
            get;
            set;
        }
    }
}
