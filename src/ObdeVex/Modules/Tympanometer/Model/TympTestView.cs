/*
 * Presents one tympanometry test under a chosen graph option. Setting FullBaselineMode maps the
 * option to a BaselineMode and a TympanogramValues kind, then fills Peak and Readings. Plain tests
 * give their single curve. Multi-mode tests give three curves for YBG and otherwise the first
 * curve for the mode. TympSummary depends on the mode stored by the last set, and the constructor
 * assigns m_test first because the setter reads it.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
	public class TympTestView
	{
		/// <summary>
		/// Each access returns a fresh builder, so no configuration is shared between callers.
		/// </summary>
		public static TympTestViewBuilder Builder { get { return new TympTestViewBuilder(); } }

		private FullBaselineMode baselineMode;
        private BaselineMode mode;
        private TympanogramValues valuesBeingDisplayed;

        public TympanogramValues ValuesBeingDisplayed { get { return valuesBeingDisplayed; } }

		private ITympTest m_test;

		public Tuple<short,ICompliance> Peak;
		public IComplCrv[] Readings;

		public TympTestView( ITympTest tt, FullBaselineMode mode )
		{
			this.m_test = tt;
			this.FullBaselineMode = mode;
		}

		public FullBaselineMode FullBaselineMode
		{
			get { return baselineMode; }
			set
			{
				// Options with no case below (Admittance, Susceptance, Conductance) keep this 200
				// scalar default. For those options, valuesBeingDisplayed keeps its previous
				// value.
				mode = BaselineMode.BASELINE_200_SCALAR;

				var multiModeTest = m_test;

				var first = 0;

				switch( value )
				{
					case FullBaselineMode.Scalar200:
						mode = BaselineMode.BASELINE_200_SCALAR;
						valuesBeingDisplayed = TympanogramValues.Compliance;
						break;

                    case FullBaselineMode.Scalar400:
						mode = BaselineMode.BASELINE_400_SCALAR;
						valuesBeingDisplayed = TympanogramValues.Compliance;
						break;

					case FullBaselineMode.Vector200:
						mode = BaselineMode.BASELINE_200_VECTOR;
						valuesBeingDisplayed = TympanogramValues.Compliance;
						break;

					case FullBaselineMode.Vector400:
						mode = BaselineMode.BASELINE_400_VECTOR;
						valuesBeingDisplayed = TympanogramValues.Compliance;
						break;

					case FullBaselineMode.YBG:
						mode = BaselineMode.BASELINE_YBG;
						valuesBeingDisplayed = TympanogramValues.YBG;
						break;
				}

				baselineMode = value;

				// For plain tests the mode does not affect the curves. A null test gives a null
				// Peak and a one-element Readings array holding null.
				if( !( multiModeTest is IMultiModeTympTest ) )
				{
					Peak = multiModeTest?.Peak;
					Readings = new[] { multiModeTest?.ComplCrv };
					return;
				}

				var test = (IMultiModeTympTest)multiModeTest;

				if( mode == BaselineMode.BASELINE_YBG )
				{
					Peak = multiModeTest?.Peak;
					// This needs at least three curves for YBG; a shorter array throws
					// IndexOutOfRangeException.
					Readings = new[] { test.GetTympCurves( mode )[first], test.GetTympCurves( mode )[1], test.GetTympCurves( mode )[2] };
					return;
				}

				// get the first test
                Peak = multiModeTest?.Peak;
				Readings = new[] { test.GetTympCurves( mode )[first] };
			}
		}


		public TympSummaryBase TympSummary
		{
			get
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

				// The mode ordinal picks the summary; for example, BASELINE_400_VECTOR reads index
				// 3.
				return multiModeTest.TympSummaries[(int)mode];
			}
		}

		/// <summary>
		/// Widens the short probe frequency to Int32.
		/// </summary>
		public Int32 ProbeFrequency { get { return m_test.MeasCond.ProbeFreq; } }
	}
}
