/*
 * Returns the summary for a test under a graph option without building a view. A plain test gets a
 * summary assembled from its own fields. A multi-mode test gets the TympSummaries entry indexed by
 * the BaselineMode that the option maps to.
 */
namespace ObdeVex.Modules.Tympanometer.Model
{
	public class TympTools
	{
		public static TympSummaryBase GetSummaryInfo( ITympTest m_test, FullBaselineMode baselineMode )
		{
			var multiModeTest = m_test as IMultiModeTympTest;

			if( multiModeTest == null )
			{
				return new TympSummaryBase
				{
					MaximumCompliance = (Compliance)m_test.MaxCompl,
					EarCanalVolume = (Compliance)m_test.CanalVolume,
					Gradient = (Gradient)m_test.Gradient,
					peakPressure = m_test.Pressure,
				};
			}

			var test   = (IMultiModeTympTest)m_test;
			// Options with no case, such as Admittance, fall back to index 0, the 200 scalar
			// summary.
			var mode   = BaselineMode.BASELINE_200_SCALAR;

			switch( baselineMode )
			{
				case FullBaselineMode.Scalar200:
					mode = BaselineMode.BASELINE_200_SCALAR;
					break;

				case FullBaselineMode.Scalar400:
					mode = BaselineMode.BASELINE_400_SCALAR;
					break;

				case FullBaselineMode.Vector200:
					mode = BaselineMode.BASELINE_200_VECTOR;
					break;

				case FullBaselineMode.Vector400:
					mode = BaselineMode.BASELINE_400_VECTOR;
					break;

				case FullBaselineMode.YBG:
					mode = BaselineMode.BASELINE_YBG;
					break;
			}

			return test.TympSummaries[(int)mode];
		}
	}
}
