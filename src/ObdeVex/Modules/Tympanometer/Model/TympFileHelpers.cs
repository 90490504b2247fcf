/*
 * Works out which graph options a tympanometry file can show. It starts from the five baseline
 * modes and prunes them. The vector and YBG modes are kept only when the probe frequency is 1000.
 * Scalar400 is kept only when the test is multi-mode and its curve count is not exactly one.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public static class TympFileHelpers
    {
        public static FullBaselineMode[] GetAvailableBaselineModes(TympFile tympFile)
        {
            var availableModes = new HashSet<FullBaselineMode>();

            availableModes.Add(FullBaselineMode.Scalar200);
            availableModes.Add(FullBaselineMode.Scalar400);
            availableModes.Add(FullBaselineMode.Vector200);
            availableModes.Add(FullBaselineMode.Vector400);
            availableModes.Add(FullBaselineMode.YBG);

            var session = new ImpedanceSessionPair(tympFile.left, tympFile.right, tympFile.RecordSummary);

            // Any probe frequency other than 1000 leaves only the scalar options.
            if (session.NonNull.tympTest.measCond.ProbeFreq != 1000)
            {
                availableModes.Remove(FullBaselineMode.Vector200);
                availableModes.Remove(FullBaselineMode.Vector400);
                availableModes.Remove(FullBaselineMode.YBG);
            }

            var multiModeTest = session.NonNull.TympTest as IMultiModeTympTest;

            if (multiModeTest != null)
            {
                // For example, a single-curve multi-mode test at 1000 yields Scalar200, Vector200,
                // Vector400 and YBG. At other frequencies it yields Scalar200 alone.
                if (multiModeTest.TympCurveCount == 1)
                {
                    availableModes.Remove(FullBaselineMode.Scalar400);
                }
            }
            else
            {
                availableModes.Remove(FullBaselineMode.Scalar400);
            }

            // The array order follows HashSet enumeration, which this code does not sort.
            return availableModes.ToArray();
        }
    }
}
