/*
 * A test that carries curves and summaries for several baseline modes; callers index TympSummaries
 * by the BaselineMode ordinal.
 */
using System.Xml;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface IMultiModeTympTest
    {
        TympSummary[] TympSummaries { get; }

        BaselineMode BaselineModeUsed { get; }

        ComplCrv[] GetTympCurves(BaselineMode mode);

        int TympCurveCount { get; }

        void WriteXml(XmlWriter xtw);
    }
}
