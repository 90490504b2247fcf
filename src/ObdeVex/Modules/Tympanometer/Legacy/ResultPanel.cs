/*
 * Shows one ear's tympanometry result as a WinForms control and writes the same summary onto a PDF
 * page. Assigning Test fills the value labels, picks the reflex view with Ipsi preferred, and
 * selects the stored result in the combo. For multi-mode tests it also routes the recorded mode
 * through the BaselineMode setter, which swaps in the matching curve and summary labels. The mode
 * radios and reflex buttons feed back into the BaselineMode and Type setters, and Type refreshes
 * the reflex summary and starting-pressure label before raising TypeChanged. doResizeControls lays
 * the regions out from the right on every resize and after each Test assignment, and Draw reads
 * the current test, mode and reflex type, so those should be set before a page is rendered.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ObdeVex.Modules.Tympanometer.Model;
using PdfSharp.Drawing;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
	/// <summary>
	/// Shows one ear's result: the tympanogram on the left, the value labels and reflex controls on
	/// the right, and the baseline-mode chooser between them when the test has more than one curve.
	/// Draw renders the same summary onto a PDF page.
	/// </summary>
	public class ResultPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The test on screen, or null for an empty panel. Draw, TestsToShow and the Test setter
		/// cast it to TympTest, and comboResult_SelectedIndexChanged writes the chosen result back
		/// into it whenever it is non-null.
		/// </summary>
		private ITympTest m_test;
        /// <summary>
        /// Backing field of BaselineMode, read by Draw and SummaryInfo. The setter stores it before
        /// the summary lookup, so it can hold a mode whose curve was never loaded.
        /// </summary>
        private FullBaselineMode baselineMode;
        /// <summary>
        /// Backing field of Type. TestsToShow keeps only reflexes of this type, which in turn
        /// drives the pressure label and the reflex rows in Draw.
        /// </summary>
        private ReflexType m_viewType;
        
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelProbeFrequency;
		private System.Windows.Forms.Label labelSweepSpeed;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label labelMidEarPressure;
		private System.Windows.Forms.Label labelPeakCompliance;
        private System.Windows.Forms.Label legendGradient;
        private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelGradient;
		private System.Windows.Forms.Label labelCanalVolume;
		private System.Windows.Forms.Label label7;
		/// <summary>
		/// Its item index is cast straight to TympTestResult in both directions: the Test setter
		/// sets SelectedIndex from Result, and the change handler writes SelectedIndex back into
		/// Result.
		/// </summary>
		private System.Windows.Forms.ComboBox comboResult;
        private System.Windows.Forms.Panel panelControls;
		/// <summary>
		/// Receives Type from the Type setter and the test as its Reading, and draws its own block
		/// inside Draw.
		/// </summary>
		private ReflexResultSummary reflexResultSummary1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelPressure;
		private System.Windows.Forms.Label label9;
        private System.Windows.Forms.RadioButton btnContra;
        private System.Windows.Forms.RadioButton btnIpsi;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Takes one curve through Reading for the scalar and vector modes, or three curves through
        /// Readings in Component mode.
        /// </summary>
        private Tympanogram tympanogram1;
        /// <summary>
        /// Shown only for multi-mode tests with more than one curve. Otherwise doResizeControls
        /// hides it and gives its width to the tympanogram.
        /// </summary>
        private System.Windows.Forms.Panel panelBaselineMode;
        private System.Windows.Forms.RadioButton radio_200Scalar;
        private System.Windows.Forms.RadioButton radio_400Scalar;
        private System.Windows.Forms.RadioButton radio_400Vector;
        private System.Windows.Forms.RadioButton radio_200Vector;
        private System.Windows.Forms.RadioButton radio_admittance;
        private System.Windows.Forms.Label label10;
        /// <summary>
        /// Visible only while BaselineMode is Component, because the setter hides it at the start
        /// of each call.
        /// </summary>
        private System.Windows.Forms.Panel panelLegend;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        /// <summary>
        /// Its Paint handler draws the three line styles beside the Y, B and G labels.
        /// </summary>
        private System.Windows.Forms.Panel panel2;
		
        /// <summary>
        /// The ear also selects the legend colour: blue for left and red for right.
        /// </summary>
        public bool IsLeft
        {
            // The getter reads tympanogram1 directly, while the setter below checks it for null
            // before writing to it.
            get { return tympanogram1.IsLeft; }
            set 
            {
                if (tympanogram1 != null)
                {
                    tympanogram1.IsLeft = value;
                }

                // The caption follows the value on every set, whether or not the tympanogram
                // exists.
                if (value == true)
                {
                    labelEarCaption.Text = "Left Ear";
                }
                else
                {
                    labelEarCaption.Text = "Right Ear";
                }
            }
        }

        /// <summary>
        /// The left half of availableRect holds the curve and the right half holds text. For
        /// example, a width of 400 gives two halves of 200. Without a test, only the outer border
        /// and the curve are drawn.
        /// </summary>
        public void Draw(PdfSharp.Drawing.XRect availableRect, double baseDimension, PdfSharp.Drawing.XGraphics g)
        {
 	        XRect rcTymp = new XRect(availableRect.X, availableRect.Y, availableRect.Width/2, availableRect.Height);
            XRect rcDesc = new XRect(availableRect.X + availableRect.Width/2, availableRect.Y, availableRect.Width/2, availableRect.Height);
            
			//draw borders
            double margin = rcTymp.Width/5;
            

            // The outer border is drawn here and again at the end of Draw, so the final stroke
            // lies over anything the curve or the text put across the edge.
            g.DrawRectangle(PdfSharp.Drawing.XPens.Black, availableRect.X, availableRect.Y, availableRect.Width, availableRect.Height);

            // The height of this font is the row step for every text row, for the space given to
            // the reflex block, and for the baseline row below.
            XFont xf = new PdfSharp.Drawing.XFont("Arial",8,XFontStyle.Regular);
            // The curve is drawn before the null check below, so a panel with no test still
            // renders its curve area.
            tympanogram1.Draw(rcTymp, baseDimension, g);
            //draw description
            double x_loc = rcDesc.X + 20;
            // The text starts 20 units into the right half, and its first row sits one line height
            // down so it stays below the top border.
            double y_loc = rcDesc.Y + xf.Height; 
            // Every row after this point reads m_test or SummaryInfo, and both need a test.
            if (Test == null)
            {
                return;
            }

            if (ShouldDisplayPeakCompliance)
            {
                // When MaxCompliance holds no value, the row reads "No Peak Found" instead of a
                // number.
                string peakCompText = "Peak Admittance: " + this.SummaryInfo.MaxCompliance.Transform(compliance => compliance.ToString()).Or("No Peak Found");

                g.DrawString(peakCompText, xf, XBrushes.Black, x_loc, y_loc);
            }
            // y_loc advances even when a row is skipped, so every row keeps a fixed position and
            // hidden values leave a gap.
            y_loc += xf.Height;
            // Canal volume is printed with no display rule, unlike the rows before and after it.
            g.DrawString("Canal Volume: " + this.SummaryInfo.EarCanalVolume.ToString(), xf, XBrushes.Black, x_loc, y_loc);
            y_loc += xf.Height;
            if (ShouldDisplayGradient)
            {
                g.DrawString("Gradient: " + this.SummaryInfo.Gradient.ToString() + " daPa", xf, PdfSharp.Drawing.XBrushes.Black, x_loc, y_loc);
            }
            y_loc += xf.Height;
            // The condition reads the test's own gradient, while the pressure printed comes from
            // SummaryInfo for the current baseline mode.
            if (m_test.Gradient.GradientVal.Arg1 != 0)
            {
                g.DrawString("Middle Ear Pressure: " + this.SummaryInfo.peakPressure.ToString() + " daPa", xf, PdfSharp.Drawing.XBrushes.Black, x_loc, y_loc);
            }
            y_loc += xf.Height;
            // Probe frequency and sweep speed come from the test's measurement conditions, not
            // from the mode summary, so they do not change with the baseline mode.
            g.DrawString("Probe Frequency: " + m_test.MeasCond.ProbeFreq.ToString() + " Hz", xf, PdfSharp.Drawing.XBrushes.Black, x_loc, y_loc);
            y_loc += xf.Height;
            g.DrawString("Sweep Speed: " + m_test.MeasCond.SweepSpeed.ToString() + " daPa/s", xf,PdfSharp.Drawing.XBrushes.Black,x_loc, y_loc);
            y_loc += xf.Height;

            string sResult = ((TympTest) m_test).ResultString;
            g.DrawString("Result: " + sResult , xf,PdfSharp.Drawing.XBrushes.Black,x_loc, y_loc);
            y_loc += xf.Height;
            // The reflex summary is given the description width minus five line heights, and seven
            // line heights are reserved below it.
            reflexResultSummary1.Draw(x_loc, y_loc, rcDesc.Width - (xf.Height * 5), g );
            y_loc += xf.Height * 7;

            // This row is printed for every test, including single-mode tests. For those it shows
            // whatever mode the panel last held.
            g.DrawString("Baseline Mode: " + BaselineString(baselineMode), xf, PdfSharp.Drawing.XBrushes.Black, x_loc, y_loc);
            if (baselineMode == FullBaselineMode.Component)
            {
                // The curve key goes at the top-right corner of the whole rectangle, not in the
                // text column.
                PrintYBGKey(availableRect, baseDimension, g);
            }

            y_loc += xf.Height;
            // As in RefreshPressure, only the first non-null slot is printed, and the break keeps
            // the two reflex rows from repeating for later slots.
            ReflexTest[] tests = TestsToShow;
            for (int i = 0; i < tests.Length; ++i)
            {
                if (tests[i] != null)
                {
                    g.DrawString("Reflex Starting Pressure: " + tests[i].ImpMeasCond.Pressure.ToString() + " daPa", xf, PdfSharp.Drawing.XBrushes.Black, x_loc, y_loc);
                    y_loc += xf.Height;
                    // Type here is this panel's ReflexType property, not System.Type.
                    g.DrawString("Reflex Type: " + Type.ToString(), xf , PdfSharp.Drawing.XBrushes.Black, x_loc, y_loc);
                    break;
                }
            }

            g.DrawRectangle(PdfSharp.Drawing.XPens.Black, availableRect.X, availableRect.Y, availableRect.Width, availableRect.Height);
        }

        /// <summary>
        /// Same layout as the PDF overload, drawn with GDI+.
        /// </summary>
        private void PrintYBGKey(XRect availableRect, double baseDimension, System.Drawing.Graphics g)
        {
            System.Drawing.Font keyFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7F, GraphicsUnit.Pixel);
            // For a rectangle at X 0 with width 400, left is 380. Each far-aligned label ends at
            // 380, and its sample line runs from 380 to 400, the right edge.
            double left = availableRect.X + availableRect.Width - 20;
            double top = availableRect.Y ;
            System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericDefault;
            format.Alignment = System.Drawing.StringAlignment.Far;

            Pen p = new Pen(IsLeft ? Color.Blue : Color.Red, 1f);
            g.DrawString("Admittance", keyFont, Brushes.Black, (float)left, (float)top, format);
            // The sample line sits half a font height down, level with the middle of its label
            // row.
            g.DrawLine(p, (float)left, (float)top + (float)keyFont.Height / 2, (float)left + 20, (float)top + (float)keyFont.Height/2);
            top += keyFont.Height;
            g.DrawString("Susceptance", keyFont, Brushes.Black, (float)left, (float)top, format);
            
            // The same pen is reused, so the dash pattern is switched on only after the solid
            // admittance line has been drawn.
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            p.DashPattern = new float[] { 5, 5 };
            g.DrawLine(p, (float)left, (float)top + (float)keyFont.Height / 2, (float)left + 20, (float)top + (float)keyFont.Height / 2);
            top += keyFont.Height;
            // Replacing the pattern keeps the custom dash style and colour, so the conductance
            // line is drawn 2/2 in the same colour.
            p.DashPattern = new float[] { 2, 2 };
            g.DrawString("Conductance", keyFont, Brushes.Black, (float)left, (float)top, format);
            g.DrawLine(p, (float)left, (float)top + (float)keyFont.Height / 2, (float)left + 20, (float)top + (float)keyFont.Height / 2);
            top += keyFont.Height;

        }
        /// <summary>
        /// Three key rows, right-aligned to end 20 units in from the right edge, each followed by a
        /// 20-unit sample line. Solid is admittance, 5/5 dash is susceptance and 2/2 dash is
        /// conductance. Blue is used for the left ear and red for the right, matching panel2_Paint.
        /// </summary>
        private void PrintYBGKey(XRect availableRect, double baseDimension, PdfSharp.Drawing.XGraphics g)
        {
            XFont keyFont = new PdfSharp.Drawing.XFont("Arial", 7, XFontStyle.Regular);
            double left = availableRect.X + availableRect.Width - 20;
            double top = availableRect.Y;
            XStringFormat format = new XStringFormat();
            format.Alignment = XStringAlignment.Far;

            XPen p = new XPen(IsLeft ? XColors.Blue : XColors.Red, 1F);
            g.DrawString("Admittance", keyFont, XBrushes.Black, left, top, format);
            g.DrawLine(p, left, top + keyFont.Height/2, left + 20, top + keyFont.Height / 2);
            top += keyFont.Height;
            g.DrawString("Susceptance", keyFont, XBrushes.Black, left, top, format);
            
            p.DashStyle = PdfSharp.Drawing.XDashStyle.Custom;
            // As in the GDI+ overload, the pen turns dashed only after the solid admittance line,
            // and the 2/2 pattern below then replaces this one.
            p.DashPattern = new double[] { 5, 5 };
            g.DrawLine(p, left, top + keyFont.Height / 2, left + 20, top + keyFont.Height / 2);
            top += keyFont.Height;
            p.DashPattern = new double[] { 2, 2 };
            g.DrawString("Conductance", keyFont, XBrushes.Black, left, top, format);
            g.DrawLine(p, left, top + keyFont.Height / 2, left + 20, top + keyFont.Height / 2);
            top += keyFont.Height;

        }
        /// <summary>
        /// All component-related modes print as "Component". An unlisted value gives an empty
        /// string.
        /// </summary>
        private string BaselineString(FullBaselineMode  mode)
        {    
            switch (mode)
            {
                case FullBaselineMode.Scalar200: return  "+200daPa Scalar ";
                case FullBaselineMode.Scalar400: return "-400daPa Scalar";
                case FullBaselineMode.Vector200: return "+200daPa Vector";
                case FullBaselineMode.Vector400: return "-400daPa Vector";
                case FullBaselineMode.Conductance: 
                case FullBaselineMode.Admittance:
                case FullBaselineMode.Susceptance: 
                case FullBaselineMode.Component: return "Component" ;
            }
            return "";
        }
        /// <summary>
        /// Raised by the Type setter with null for the event args, including when the Test setter
        /// assigns a type during setup.
        /// </summary>
        public event EventHandler TypeChanged;

		/// <summary>
		/// Every set pushes the type to the reflex summary, refreshes the pressure label and raises
		/// TypeChanged, even when the value is unchanged.
		/// </summary>
		public ReflexType Type
		{
			get { return m_viewType; }
			set 
			{
				// The field is written before RefreshPressure runs. TestsToShow filters by
				// m_viewType, so without this order it would still use the old type.
				m_viewType = value; 
				reflexResultSummary1.Type = value;
				RefreshPressure();
				// With no subscriber the delegate is null, so this check keeps a set with no
				// handlers from throwing.
				if (TypeChanged != null)
				{ 
					TypeChanged(this, null);
				}
			}
		}

        /// <summary>
        /// At 1000 Hz the gradient is shown only when version info exists and allows it. At other
        /// frequencies it is always shown. This needs a non-null test.
        /// </summary>
        bool ShouldDisplayGradient
        {
            get
            {

                if (m_test.MeasCond.ProbeFreq == 1000)
                {
                    if (m_test.VersionInfo == null)
                    {
                        return false;
                    }

                    return m_test.VersionInfo.OkToShow1KGradient;
                }
                return true;
            }
        }
        /// <summary>
        /// Peak compliance is hidden only in Component mode, which is the mode where the setter
        /// shows three curves.
        /// </summary>
        bool ShouldDisplayPeakCompliance
        {
            get
            {
                if (BaselineMode == FullBaselineMode.Component)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Setting the test rebuilds every label. Both reflex buttons are disabled first and then
        /// re-enabled only for the types that have reflexes.
        /// </summary>
        public ITympTest Test
		{
			get{ return m_test;}
			set
			{
				// The field is stored first because every helper called below, such as Type,
				// RefreshPressure and doResizeControls, reads m_test rather than value.
				m_test = value;

				// Both buttons are turned off before the null branch, so an empty panel leaves
				// both disabled.
				btnContra.Enabled = false;
				btnIpsi.Enabled = false;

				if (value == null)
				{
					comboResult.Enabled = false;
					tympanogram1.Reading = null;
					labelPeakCompliance.Text = "";
					labelCanalVolume.Text = "";
					labelGradient.Text = "";
					labelMidEarPressure.Text = "";
					labelSweepSpeed.Text = "";
					labelProbeFrequency.Text = "";
					// Index 0 is "-". The change handler sees a null test, so nothing is written
					// back.
					comboResult.SelectedIndex = 0;
					reflexResultSummary1.Reading = null;
					RefreshPressure();
					// A null test is not an IMultiModeTympTest, so this call hides the baseline
					// panel and gives its width back to the tympanogram.
					doResizeControls();
				}
				else
				{
					// Each button is enabled only when the test holds at least one reflex of its
					// type.
					btnIpsi.Enabled = ((TympTest)m_test).GetReflexesForType(ReflexType.Ipsi).Count > 0;
					btnContra.Enabled = ((TympTest)m_test).GetReflexesForType(ReflexType.Contra).Count > 0;
					// Ipsi is preferred, and Contra is used only when Ipsi has no reflexes. With
					// neither, the view falls back to Ipsi with both buttons disabled. Type is set
					// before Checked, and the CheckedChanged handlers then set it again to the
					// same value.
					if (btnIpsi.Enabled)
					{
						Type = ReflexType.Ipsi;
						btnIpsi.Checked = true;
					}
					else if (btnContra.Enabled)
					{
						Type = ReflexType.Contra;
						btnContra.Checked = true;
					}
					else
					{
						Type = ReflexType.Ipsi;
						btnIpsi.Checked = true;
					}

					// Reading is set after the Type property above, so the summary already has its
					// type when it receives the test.
					reflexResultSummary1.Reading = (TympTest)m_test;
					
					comboResult.Enabled = true;
					// The single-curve compliance view is set up first. For multi-mode tests,
					// Apply below then replaces it with the mode the test was recorded in.
					tympanogram1.valuesBeingDisplayed = TympanogramValues.Compliance;
					// These lines set the single-curve compliance display, which tests that are
					// not multi-mode keep.
					tympanogram1.Peak = m_test.Peak;
					tympanogram1.Reading = m_test.ComplCrv;
                    // This reads BaselineMode, so the labels filled here use the mode the panel
                    // already had. For multi-mode tests, Apply below then refills them through the
                    // BaselineMode setter with the recorded mode.
                    if (ShouldDisplayPeakCompliance) 
					{
						labelPeakCompliance.Text = m_test.MaxCompl.ToString();
					}
					else
					{
						labelPeakCompliance.Text = "";
					}
					labelCanalVolume.Text = m_test.CanalVolume.ToString();
					if (ShouldDisplayGradient)
					{
						labelGradient.Text = m_test.Gradient.ToString() + " daPa";
					}
					else
					{
						labelGradient.Text = "";
					}
					labelMidEarPressure.Text = m_test.Pressure.ToString() + " daPa";
					labelSweepSpeed.Text = m_test.MeasCond.SweepSpeed.ToString() + " daPa/s";
					labelProbeFrequency.Text = m_test.MeasCond.ProbeFreq.ToString() + " Hz";
					// A Result outside the combo's range throws, and the throw is swallowed,
					// leaving "-" selected. With no Result "-" stays selected too.
					m_test = null;
					comboResult.SelectedIndex = 0;
					m_test = value;
					try
					{
						// By this line m_test has been restored, so the assignment writes the same
						// value back into Result through the change handler. For example, a stored
						// result of 4 selects "B" at index 4, and the handler casts 4 back.
						if (m_test.Result.HasValue)
							comboResult.SelectedIndex = (int)(m_test.Result.Value);
					}
					catch(Exception)
					{
					}
					// Runs again once the test is fully set up. The Type setter above already
					// called it during reflex selection.
					RefreshPressure();
                    
                    // A test that is not multi-mode skips Apply, so baselineMode keeps whatever
                    // the panel held before, and Draw and SummaryInfo use that mode.
                    if (m_test is IMultiModeTympTest)
                    {
                        IMultiModeTympTest multimode = m_test as IMultiModeTympTest;
                        // Apply goes through the BaselineMode setter, which checks the matching
                        // radio and replaces the curve and summary labels with those of the
                        // recorded mode.
                        Apply(multimode.BaselineModeUsed);
                    }

                    // At 226 Hz only the scalar modes can be chosen. This only disables the other
                    // radios and does not change the current mode.
                    if (m_test.MeasCond.ProbeFreq == 226)
                    {
                        radio_200Vector.Enabled = false;
                        radio_400Vector.Enabled = false;
                        radio_admittance.Enabled = false;
                    }
                    else
                    {
                        radio_200Vector.Enabled = true;
                        radio_400Vector.Enabled = true;
                        radio_admittance.Enabled = true; 
                    }
					// Layout runs last so that the baseline panel's visibility follows the new
					// test's curve count.
					doResizeControls();
				}
			}
		}

		/// <summary>
		/// Maps the recorded mode onto the display mode, with Admittance shown as Component. Any
		/// other value leaves BaselineMode unchanged.
		/// </summary>
		private void Apply(BaselineMode mode)
		{
            switch (mode)
            {
                // The case labels are qualified with Model because, inside this class,
                // BaselineMode alone names the FullBaselineMode property rather than the enum
                // type.
                case Model.BaselineMode.Scalar200: BaselineMode = FullBaselineMode.Scalar200; break;
                case Model.BaselineMode.Scalar400: BaselineMode = FullBaselineMode.Scalar400; break;
                case Model.BaselineMode.Vector200: BaselineMode = FullBaselineMode.Vector200; break;
                case Model.BaselineMode.Vector400: BaselineMode = FullBaselineMode.Vector400; break;
                case Model.BaselineMode.Admittance: BaselineMode = FullBaselineMode.Component; break;

            }
		}

		/// <summary>
		/// The label shows the starting pressure of the first reflex with a curve, or stays blank
		/// when there is none.
		/// </summary>
		protected void RefreshPressure()
		{
			labelPressure.Text = "";
			// Slots fill from index 0, so whenever any reflex qualifies, the first non-null slot
			// found here is slot 0.
			ReflexTest[] tests = TestsToShow;
			for (int i = 0; i < tests.Length; ++i)
			{
				if (tests[i] != null)
				{
					labelPressure.Text = tests[i].ImpMeasCond.Pressure.ToString() + " daPa";
					break;
				}
			}
		}

		/// <summary>
		/// Always returns four slots. It holds the first four reflexes of the current view type
		/// that have a curve, in order, with nulls padding the rest. For example, two qualifying
		/// reflexes give [a, b, null, null], and six give the first four. With no test, all four
		/// slots are null.
		/// </summary>
		protected ReflexTest[] TestsToShow
		{
			get
			{
				ReflexTest[] retVal = new ReflexTest[4];
				System.Collections.Generic.List<ReflexTest> allTests = new System.Collections.Generic.List<ReflexTest>();

				int i;
				// Assumes the test is a TympTest. Any other ITympTest implementation throws
				// InvalidCastException here, and likewise in Draw and the Test setter.
				TympTest legacy2070Test = (TympTest)m_test;
				// Casting a null ITympTest gives null without throwing, so an empty panel reaches
				// this check and gets four null slots.
				if (legacy2070Test == null)
				{
					return retVal;
				}
				// Only reflexes of the current view type are collected, so changing Type changes
				// which reflexes fill the four slots.
				var allTypes = legacy2070Test.GetReflexesForType(m_viewType);

				foreach (ReflexTest reflexTest in allTypes)
				{
					if (reflexTest.HasReflexCurve)
					{  
						allTests.Add(reflexTest);
					}
				}

				for (i = 0; i < 4 && i < allTests.Count; ++i)
				{
					retVal[i] = allTests[i];
				}
				return retVal;

			}
		}

		/// <summary>
		/// In InitializeComponent, btnIpsi.Checked is set before its CheckedChanged handler is
		/// attached, so construction does not run the Type setter.
		/// </summary>
		public ResultPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		private void checkReflexTestPassed_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Attached to the Click events of both label5 and label7. It does nothing.
		/// </summary>
		private void label5_Click(object sender, System.EventArgs e)
		{
		
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}

		private void comboResult_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This check also stops the Test setter's temporary clearing of m_test from writing
			// the reset index into a result.
			if (m_test != null)
			{
                // This relies on the combo items being in the same order as TympTestResult, with
                // index 0 being "-".
                m_test.Result =  (Model.TympTestResult) comboResult.SelectedIndex;
			}


		}

		private void panelBottom_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		private void ResultPanel_Resize(object sender, System.EventArgs e)
		{
			// The same layout also runs at the end of each Test assignment.
			doResizeControls();
		}

		/// <summary>
		/// Lays the panel out from the right. The controls panel sits against the right edge, the
		/// baseline panel sits left of it only for multi-mode tests with more than one curve, and
		/// the tympanogram fills the rest. For example, a width of 744 with panel widths 239 and
		/// 138 puts the controls at 505, the baseline panel at 367, and makes the tympanogram 367
		/// wide.
		/// </summary>
		private void doResizeControls()
		{
			int newBaselineWidth ;
			// The controls panel keeps its current width, 239 from the designer. Only its position
			// and height follow the control.
			int newControlsWidth = panelControls.Width;
            bool haveMultiBaseline = false;
            if (m_test is IMultiModeTympTest)
            {
                // A multi-mode test with a single curve is treated like a plain test and gets no
                // baseline panel.
                haveMultiBaseline = (m_test as IMultiModeTympTest).TympCurveCount  > 1;
            }
            if (haveMultiBaseline == true)
            {
                newBaselineWidth = panelBaselineMode.Width;
                panelBaselineMode.Visible = true;
                panelBaselineMode.Height = this.Height;
                panelBaselineMode.Left = this.Width - (newControlsWidth + newBaselineWidth);
            }
            else
            {
                newBaselineWidth = 0;
                panelBaselineMode.Visible = false;
            }
			//do tympanogram1
			tympanogram1.Width = this.Width - (newControlsWidth + newBaselineWidth);
			tympanogram1.Height = this.Height;
			//doPanel controls
			panelControls.Height = this.Height;
			panelControls.Left = this.Width - newControlsWidth;
			panelControls.Width = newControlsWidth;
            // The legend is pinned to the bottom of the baseline panel.
            panelLegend.Top = this.Height - panelLegend.Height;

		}

		private void tympanogram1_Load(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Both reflex handlers decide from btnIpsi alone, so whichever button fires, Type follows
		/// the ipsi button.
		/// </summary>
		private void btnIpsi_CheckedChanged(object sender, System.EventArgs e)
		{
			if (btnIpsi.Checked)
				Type = ReflexType.Ipsi;
			else
				Type = ReflexType.Contra;
		}

		/// <summary>
		/// Switching between the two radios raises CheckedChanged on both, so the Type setter, and
		/// with it TypeChanged, runs once for each event.
		/// </summary>
		private void btnContra_CheckedChanged(object sender, System.EventArgs e)
		{
			if (btnIpsi.Checked)
				Type = ReflexType.Ipsi;
			else
				Type = ReflexType.Contra;
		}

		private void panelControls_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

		/// <summary>
		/// Puts the test's single compliance curve back on the tympanogram without changing
		/// valuesBeingDisplayed, the peak or any label.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			tympanogram1.Reading = m_test.ComplCrv;
		}

        /// <summary>
        /// Susceptance has no case in the BaselineMode setter. The legend is therefore hidden and
        /// the displayed values stay as they were, and for multi-mode tests the Scalar200 summary
        /// and first curve are loaded. BaselineString still prints this mode as "Component".
        /// </summary>
        private void radio_susceptance_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                BaselineMode = FullBaselineMode.Susceptance;
            }
        }

        /// <summary>
        /// Conductance follows the same path as Susceptance, because the setter's switch has no
        /// case for it either.
        /// </summary>
        private void radio_conductance_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                BaselineMode = FullBaselineMode.Conductance;
            }
        }

        /// <summary>
        /// Acting only on Checked == true means the radio being unchecked in the same switch leaves
        /// the mode alone.
        /// </summary>
        private void radio_200Scalar_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                BaselineMode = FullBaselineMode.Scalar200;
            }
        }

        private void radio_400Scalar_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                BaselineMode = FullBaselineMode.Scalar400;
            }
        }
        
        
        /// <summary>
        /// Setting this property is also how a user radio click reaches the display.
        /// </summary>
        public FullBaselineMode BaselineMode
        {
            get { return baselineMode; }
            set
            {
                // These defaults apply to any value the switch does not list, which then loads the
                // Scalar200 summary. indexToUse stays 0 in every case, so the single-curve modes
                // always show the first curve.
                BaselineMode summaryToUse = Model.BaselineMode.Scalar200;
                int indexToUse = 0;
                // The legend is hidden first and shown again only for Component, so every other
                // mode leaves it hidden.
                panelLegend.Visible = false;
                switch (value)
                {
                    case FullBaselineMode.Scalar200:
                        // Checking the radio fires its CheckedChanged handler, which calls this
                        // setter again with the same value. The nested call finds the radio
                        // already checked, so it recurses only one level.
                        radio_200Scalar.Checked = true;
                        summaryToUse = Model.BaselineMode.Scalar200;
                        // The four scalar and vector modes draw compliance, and only Component
                        // switches the tympanogram to admittance.
                        tympanogram1.valuesBeingDisplayed = TympanogramValues.Compliance;
                        break;
                    case FullBaselineMode.Scalar400:
                        radio_400Scalar.Checked = true;
                        summaryToUse = Model.BaselineMode.Scalar400;
                        tympanogram1.valuesBeingDisplayed = TympanogramValues.Compliance;
                        break;
                    case FullBaselineMode.Vector200:
                        radio_200Vector.Checked = true;
                        summaryToUse = Model.BaselineMode.Vector200;
                        tympanogram1.valuesBeingDisplayed = TympanogramValues.Compliance;
                        break;
                    case FullBaselineMode.Vector400:
                        radio_400Vector.Checked = true;
                        summaryToUse = Model.BaselineMode.Vector400;
                        tympanogram1.valuesBeingDisplayed = TympanogramValues.Compliance;
                        break;
                    
                    case FullBaselineMode.Component:
                        radio_admittance.Checked = true;
                        panelLegend.Visible = true;
                        summaryToUse = Model.BaselineMode.Admittance;
                        tympanogram1.valuesBeingDisplayed = TympanogramValues.Admittance;
                        break;
                }
                // In the nested call made by checking a radio, this line runs first with the same
                // value, and then the outer call stores that same mode again.
                baselineMode = value;
            
                // Only multi-mode tests get their curve and labels replaced. For any other test,
                // just the mode and the radio change.
                if (m_test is IMultiModeTympTest)
                {

                    IMultiModeTympTest multiModeTest = m_test as IMultiModeTympTest;
                    // The probe frequency is passed to the tympanogram on every mode change,
                    // before the summary lookup.
                    tympanogram1.ProbeFrequency = m_test.MeasCond.ProbeFreq;
                    TympSummary summary;
                    try
                    {
                        // Summaries are looked up by the integer value of the model baseline mode.
                        // If that slot is missing, the setter returns here and the previous curve
                        // and labels stay on screen, but baselineMode already holds the new value.
                        summary = multiModeTest.TympSummaries[(int) summaryToUse];
                    }
                    catch(Exception)
                    {
                        //We just don't display anything.
                        return;
                    }
                    // The peak comes from the chosen summary, so it follows the mode rather than
                    // the test-level Peak set in the Test setter.
                    tympanogram1.Peak = summary.Peak;
                    if (summaryToUse == Model.BaselineMode.Admittance)
                    {
                        // Component mode needs at least three curves for this mode. Fewer throws
                        // here, outside the try above.
                        tympanogram1.Readings = new IComplCrv[] { multiModeTest.GetTympCurves(summaryToUse)[0], multiModeTest.GetTympCurves(summaryToUse)[1], multiModeTest.GetTympCurves(summaryToUse)[2] };
                        if (ShouldDisplayPeakCompliance)
                        {
                            labelPeakCompliance.Text = summary.MaxCompliance.Transform(compliance => compliance.ToString()).Or("No Peak Found");
                        }
                        else
                        {
                            labelPeakCompliance.Text = "";
                        }
                        // Unlike peak compliance and gradient, canal volume is always written,
                        // with no display rule.
                        labelCanalVolume.Text = summary.EarCanalVolume.ToString();
                        if (ShouldDisplayGradient)
                        {
                            labelGradient.Text = summary.Gradient.ToString() + " daPa";
                        }
                        else
                        {
                            labelGradient.Text = "";
                        }
                    }
                    else
                    {
                        tympanogram1.Reading = multiModeTest.GetTympCurves(summaryToUse)[indexToUse];
                        if (ShouldDisplayPeakCompliance)
                        {
                            labelPeakCompliance.Text = summary.MaxCompliance.Transform(compliance => compliance.ToString()).Or("No Peak Found");
                        }
                        else
                        {
                            labelPeakCompliance.Text = "";
                        }
                        labelCanalVolume.Text = summary.EarCanalVolume.ToString();
                        if (ShouldDisplayGradient)
                        {
                            labelGradient.Text = summary.Gradient.ToString() + " daPa";
                        }
                        else
                        {
                            labelGradient.Text = "";
                        }
                    }
                    // Middle-ear pressure is blanked when Arg1 of the gradient is 0. Draw applies
                    // the same rule.
                    if (summary.Gradient.GradientVal.Arg1 != 0)
                    {
                        labelMidEarPressure.Text = summary.peakPressure.ToString() + " daPa";
                    }
                    else
                    {
                        labelMidEarPressure.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Recomputed on every access, so Draw asks for it once per row.
        /// </summary>
        private TympSummaryBase SummaryInfo
        {
            get
            {
                return TympTools.GetSummaryInfo(m_test, BaselineMode);
            }
        }

        private void radio_200Vector_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                BaselineMode = FullBaselineMode.Vector200;
            }
        }

        private void radio_400Vector_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                BaselineMode = FullBaselineMode.Vector400;
            }
        }

        private void radio_admittance_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                BaselineMode = FullBaselineMode.Component;
            }
        }
        /// <summary>
        /// Written by the IsLeft setter, which replaces the designer's "Left Ear" text on every
        /// set.
        /// </summary>
        private Label labelEarCaption;

        private void label8_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Attached to label8's Click event. It does nothing.
        /// </summary>
        private void label8_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Attached to label11's Click event. It does nothing.
        /// </summary>
        private void label11_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The three sample lines are drawn at the top, middle and bottom, beside the Y, B and G
        /// labels. The last one is drawn at Height - 1 so it stays inside the panel.
        /// </summary>
        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            // With the designer size of 35 by 47, the lines fall at y 0, 23 and 46, because 47 / 2
            // is 23 in integer division.
            System.Drawing.Graphics g = e.Graphics;
            // The pen colour is read from IsLeft on each paint. The IsLeft setter does not
            // invalidate this panel, so a change of ear shows here only after the panel next
            // repaints.
            Pen p = new Pen(IsLeft ? Color.Blue : Color.Red, 1f);
            g.DrawLine(p, 0, 0, panel2.Width, 0);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            p.DashPattern = new float[] { 5, 5 };
            g.DrawLine(p, 0, panel2.Height / 2, panel2.Width, panel2.Height / 2);
            p.DashPattern = new float[] { 2, 2 };
            g.DrawLine(p, 0, panel2.Height - 1, panel2.Width, panel2.Height - 1);

        }
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a disposing call releases the container, and base.Dispose runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelControls = new System.Windows.Forms.Panel();
            this.labelEarCaption = new System.Windows.Forms.Label();
			this.btnContra = new System.Windows.Forms.RadioButton();
			this.btnIpsi = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.labelPressure = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.comboResult = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.labelProbeFrequency = new System.Windows.Forms.Label();
			this.labelSweepSpeed = new System.Windows.Forms.Label();
			this.labelGradient = new System.Windows.Forms.Label();
			this.legendGradient = new System.Windows.Forms.Label();
			this.labelCanalVolume = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelMidEarPressure = new System.Windows.Forms.Label();
			this.labelPeakCompliance = new System.Windows.Forms.Label();
			this.panelBaselineMode = new System.Windows.Forms.Panel();
            this.panelLegend = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.radio_admittance = new System.Windows.Forms.RadioButton();
            this.radio_400Vector = new System.Windows.Forms.RadioButton();
            this.radio_200Vector = new System.Windows.Forms.RadioButton();
            this.radio_400Scalar = new System.Windows.Forms.RadioButton();
            this.radio_200Scalar = new System.Windows.Forms.RadioButton();
			this.reflexResultSummary1 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultSummary();
			this.tympanogram1 = new ObdeVex.Modules.Tympanometer.Legacy.Tympanogram();
			this.panelControls.SuspendLayout();
			this.panelBaselineMode.SuspendLayout();
            this.panelLegend.SuspendLayout();
            this.SuspendLayout();
			// 
			// panelControls
			// 
			this.panelControls.AutoScroll = true;
			this.panelControls.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelControls.Controls.Add(this.labelEarCaption);
			this.panelControls.Controls.Add(this.btnContra);
			this.panelControls.Controls.Add(this.btnIpsi);
			this.panelControls.Controls.Add(this.label3);
			this.panelControls.Controls.Add(this.labelPressure);
			this.panelControls.Controls.Add(this.label1);
			this.panelControls.Controls.Add(this.label9);
			this.panelControls.Controls.Add(this.reflexResultSummary1);
			this.panelControls.Controls.Add(this.label6);
			this.panelControls.Controls.Add(this.comboResult);
			this.panelControls.Controls.Add(this.label7);
			this.panelControls.Controls.Add(this.label4);
			this.panelControls.Controls.Add(this.label5);
			this.panelControls.Controls.Add(this.labelProbeFrequency);
			this.panelControls.Controls.Add(this.labelSweepSpeed);
			this.panelControls.Controls.Add(this.labelGradient);
			this.panelControls.Controls.Add(this.legendGradient);
			this.panelControls.Controls.Add(this.labelCanalVolume);
			this.panelControls.Controls.Add(this.label2);
			this.panelControls.Controls.Add(this.labelMidEarPressure);
			this.panelControls.Controls.Add(this.labelPeakCompliance);
			this.panelControls.Location = new System.Drawing.Point(505, 0);
			this.panelControls.MinimumSize = new System.Drawing.Size(0, 200);
			this.panelControls.Name = "panelControls";
			this.panelControls.Padding = new System.Windows.Forms.Padding(3);
			this.panelControls.Size = new System.Drawing.Size(239, 486);
			this.panelControls.TabIndex = 12;
			this.panelControls.Paint += new System.Windows.Forms.PaintEventHandler(this.panelControls_Paint);
			// 
            // labelEarCaption
            // 
            this.labelEarCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEarCaption.Location = new System.Drawing.Point(5, 0);
            this.labelEarCaption.Name = "labelEarCaption";
            this.labelEarCaption.Size = new System.Drawing.Size(229, 13);
            this.labelEarCaption.TabIndex = 17;
            this.labelEarCaption.Text = "Left Ear";
            this.labelEarCaption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
			// btnContra
			// 
			this.btnContra.AutoSize = true;
			this.btnContra.Location = new System.Drawing.Point(116, 190);
			this.btnContra.Name = "btnContra";
			this.btnContra.Size = new System.Drawing.Size(84, 17);
			this.btnContra.TabIndex = 16;
			this.btnContra.Text = "Contralateral";
			this.btnContra.UseVisualStyleBackColor = true;
			this.btnContra.CheckedChanged += new System.EventHandler(this.btnContra_CheckedChanged);
			// 
			// btnIpsi
			// 
			this.btnIpsi.AutoSize = true;
			this.btnIpsi.Checked = true;
			this.btnIpsi.Location = new System.Drawing.Point(116, 171);
			this.btnIpsi.Name = "btnIpsi";
			this.btnIpsi.Size = new System.Drawing.Size(69, 17);
			this.btnIpsi.TabIndex = 15;
			this.btnIpsi.TabStop = true;
			this.btnIpsi.Text = "Ipsilateral";
			this.btnIpsi.UseVisualStyleBackColor = true;
			this.btnIpsi.CheckedChanged += new System.EventHandler(this.btnIpsi_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(5, 171);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(105, 36);
			this.label3.TabIndex = 14;
			this.label3.Text = "Reflex Type";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelPressure
			// 
			this.labelPressure.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelPressure.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelPressure.Location = new System.Drawing.Point(135, 337);
			this.labelPressure.Name = "labelPressure";
			this.labelPressure.Size = new System.Drawing.Size(90, 21);
			this.labelPressure.TabIndex = 4;
			this.labelPressure.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(5, 78);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(105, 18);
			this.label1.TabIndex = 13;
			this.label1.Text = "Middle Ear Pressure";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label9
			// 
			this.label9.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(12, 340);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(120, 13);
			this.label9.TabIndex = 0;
			this.label9.Text = "Reflex Starting Pressure";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(5, 96);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(105, 18);
			this.label6.TabIndex = 5;
			this.label6.Text = "Probe Frequency";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// comboResult
			// 
			this.comboResult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboResult.FormattingEnabled = true;
			this.comboResult.Items.AddRange(new object[] {
            "-",
            "A",
            "AD",
            "AS",
            "B",
            "C",
            "D",
            "E"});
			this.comboResult.Location = new System.Drawing.Point(123, 135);
			this.comboResult.Name = "comboResult";
			this.comboResult.Size = new System.Drawing.Size(60, 21);
			this.comboResult.TabIndex = 11;
			this.comboResult.SelectedIndexChanged += new System.EventHandler(this.comboResult_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(44, 136);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(73, 17);
			this.label7.TabIndex = 6;
			this.label7.Text = "Result";
			this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label7.Click += new System.EventHandler(this.label5_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(5, 21);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(105, 18);
			this.label4.TabIndex = 9;
			this.label4.Text = "Peak Admittance";
			this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(5, 115);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(105, 18);
			this.label5.TabIndex = 6;
			this.label5.Text = "Sweep Speed";
			this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label5.Click += new System.EventHandler(this.label5_Click);
			// 
			// labelProbeFrequency
			// 
			this.labelProbeFrequency.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelProbeFrequency.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelProbeFrequency.Location = new System.Drawing.Point(116, 96);
			this.labelProbeFrequency.Name = "labelProbeFrequency";
			this.labelProbeFrequency.Size = new System.Drawing.Size(116, 19);
			this.labelProbeFrequency.TabIndex = 3;
			// 
			// labelSweepSpeed
			// 
			this.labelSweepSpeed.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelSweepSpeed.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelSweepSpeed.Location = new System.Drawing.Point(116, 115);
			this.labelSweepSpeed.Name = "labelSweepSpeed";
			this.labelSweepSpeed.Size = new System.Drawing.Size(116, 19);
			this.labelSweepSpeed.TabIndex = 4;
			// 
			// labelGradient
			// 
			this.labelGradient.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelGradient.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelGradient.Location = new System.Drawing.Point(116, 58);
			this.labelGradient.Name = "labelGradient";
			this.labelGradient.Size = new System.Drawing.Size(116, 19);
			this.labelGradient.TabIndex = 7;
			// 
			// legendGradient
			// 
			this.legendGradient.Location = new System.Drawing.Point(5, 58);
			this.legendGradient.Name = "legendGradient";
			this.legendGradient.Size = new System.Drawing.Size(105, 18);
			this.legendGradient.TabIndex = 9;
			this.legendGradient.Text = "Gradient";
			this.legendGradient.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelCanalVolume
			// 
			this.labelCanalVolume.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelCanalVolume.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelCanalVolume.Location = new System.Drawing.Point(116, 39);
			this.labelCanalVolume.Name = "labelCanalVolume";
			this.labelCanalVolume.Size = new System.Drawing.Size(116, 19);
			this.labelCanalVolume.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(5, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(105, 18);
			this.label2.TabIndex = 9;
			this.label2.Text = "Canal Volume";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelMidEarPressure
			// 
			this.labelMidEarPressure.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelMidEarPressure.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelMidEarPressure.Location = new System.Drawing.Point(116, 77);
			this.labelMidEarPressure.Name = "labelMidEarPressure";
			this.labelMidEarPressure.Size = new System.Drawing.Size(116, 19);
			this.labelMidEarPressure.TabIndex = 8;
			// 
			// labelPeakCompliance
			// 
			this.labelPeakCompliance.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelPeakCompliance.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelPeakCompliance.Location = new System.Drawing.Point(116, 20);
			this.labelPeakCompliance.Name = "labelPeakCompliance";
			this.labelPeakCompliance.Size = new System.Drawing.Size(116, 19);
			this.labelPeakCompliance.TabIndex = 7;
			// 
			// panelBaselineMode
			// 
			this.panelBaselineMode.Controls.Add(this.panelLegend);
			this.panelBaselineMode.Controls.Add(this.label10);
			this.panelBaselineMode.Controls.Add(this.radio_admittance);
			this.panelBaselineMode.Controls.Add(this.radio_400Vector);
			this.panelBaselineMode.Controls.Add(this.radio_200Vector);
			this.panelBaselineMode.Controls.Add(this.radio_400Scalar);
			this.panelBaselineMode.Controls.Add(this.radio_200Scalar);
			this.panelBaselineMode.Location = new System.Drawing.Point(370, 0);
			this.panelBaselineMode.Name = "panelBaselineMode";
			this.panelBaselineMode.Size = new System.Drawing.Size(138, 486);
			this.panelBaselineMode.TabIndex = 13;
            // 
            // panelLegend
            // 
            this.panelLegend.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.panelLegend.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLegend.Controls.Add(this.panel2);
            this.panelLegend.Controls.Add(this.label12);
            this.panelLegend.Controls.Add(this.label11);
            this.panelLegend.Controls.Add(this.label8);
            this.panelLegend.Location = new System.Drawing.Point(3, 145);
            this.panelLegend.Name = "panelLegend";
            this.panelLegend.Size = new System.Drawing.Size(132, 100);
            this.panelLegend.TabIndex = 24;
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(3, 23);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(35, 47);
            this.panel2.TabIndex = 3;
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(40, 63);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(82, 13);
            this.label12.TabIndex = 2;
            this.label12.Text = "Conductance G";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(40, 41);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(80, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "Susceptance B";
            this.label11.Click += new System.EventHandler(this.label11_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(40, 18);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(70, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Admittance Y";
            this.label8.Click += new System.EventHandler(this.label8_Click_1);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(31, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(77, 13);
            this.label10.TabIndex = 23;
            this.label10.Text = "Baseline Mode";
            // 
            // radio_admittance
            // 
            this.radio_admittance.AutoSize = true;
            this.radio_admittance.Location = new System.Drawing.Point(8, 116);
            this.radio_admittance.Name = "radio_admittance";
            this.radio_admittance.Size = new System.Drawing.Size(79, 17);
            this.radio_admittance.TabIndex = 20;
            this.radio_admittance.TabStop = true;
            this.radio_admittance.Text = "Component";
            this.radio_admittance.UseVisualStyleBackColor = true;
            this.radio_admittance.CheckedChanged += new System.EventHandler(this.radio_admittance_CheckedChanged);
            // 
            // radio_400Vector
            // 
            this.radio_400Vector.AutoSize = true;
            this.radio_400Vector.Location = new System.Drawing.Point(8, 93);
            this.radio_400Vector.Name = "radio_400Vector";
            this.radio_400Vector.Size = new System.Drawing.Size(105, 17);
            this.radio_400Vector.TabIndex = 19;
            this.radio_400Vector.TabStop = true;
            this.radio_400Vector.Text = "-400daPa Vector";
            this.radio_400Vector.UseVisualStyleBackColor = true;
            this.radio_400Vector.CheckedChanged += new System.EventHandler(this.radio_400Vector_CheckedChanged);
            // 
            // radio_200Vector
            // 
            this.radio_200Vector.AutoSize = true;
            this.radio_200Vector.Location = new System.Drawing.Point(8, 70);
            this.radio_200Vector.Name = "radio_200Vector";
            this.radio_200Vector.Size = new System.Drawing.Size(108, 17);
            this.radio_200Vector.TabIndex = 18;
            this.radio_200Vector.TabStop = true;
            this.radio_200Vector.Text = "+200daPa Vector";
            this.radio_200Vector.UseVisualStyleBackColor = true;
            this.radio_200Vector.CheckedChanged += new System.EventHandler(this.radio_200Vector_CheckedChanged);
            // 
            // radio_400Scalar
            // 
            this.radio_400Scalar.AutoSize = true;
            this.radio_400Scalar.Location = new System.Drawing.Point(8, 47);
            this.radio_400Scalar.Name = "radio_400Scalar";
            this.radio_400Scalar.Size = new System.Drawing.Size(104, 17);
            this.radio_400Scalar.TabIndex = 17;
            this.radio_400Scalar.TabStop = true;
            this.radio_400Scalar.Text = "-400daPa Scalar";
            this.radio_400Scalar.UseVisualStyleBackColor = true;
            this.radio_400Scalar.CheckedChanged += new System.EventHandler(this.radio_400Scalar_CheckedChanged);
            // 
            // radio_200Scalar
            // 
            this.radio_200Scalar.AutoSize = true;
            this.radio_200Scalar.Location = new System.Drawing.Point(8, 24);
            this.radio_200Scalar.Name = "radio_200Scalar";
            this.radio_200Scalar.Size = new System.Drawing.Size(107, 17);
            this.radio_200Scalar.TabIndex = 16;
            this.radio_200Scalar.TabStop = true;
            this.radio_200Scalar.Text = "+200daPa Scalar";
            this.radio_200Scalar.UseVisualStyleBackColor = true;
            this.radio_200Scalar.CheckedChanged += new System.EventHandler(this.radio_200Scalar_CheckedChanged);
            // 
			// reflexResultSummary1
			// 
			this.reflexResultSummary1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.reflexResultSummary1.Location = new System.Drawing.Point(8, 211);
            this.reflexResultSummary1.Margin = new System.Windows.Forms.Padding(4);
			this.reflexResultSummary1.Name = "reflexResultSummary1";
			this.reflexResultSummary1.Reading = null;
			this.reflexResultSummary1.Size = new System.Drawing.Size(222, 122);
			this.reflexResultSummary1.TabIndex = 12;
			this.reflexResultSummary1.Type = ObdeVex.Modules.Tympanometer.Model.ReflexType.Ipsi;
			// 
			// tympanogram1
			// 
			this.tympanogram1.BackColor = System.Drawing.Color.White;
            this.tympanogram1.IsLeft = false;
			this.tympanogram1.Location = new System.Drawing.Point(0, 0);
			this.tympanogram1.Name = "tympanogram1";
			this.tympanogram1.Peak = null;
			this.tympanogram1.Reading = null;
            this.tympanogram1.Readings = null;
			this.tympanogram1.Size = new System.Drawing.Size(372, 296);
			this.tympanogram1.TabIndex = 2;
			// 
			// ResultPanel
			// 
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.panelBaselineMode);
			this.Controls.Add(this.panelControls);
			this.Controls.Add(this.tympanogram1);
			this.Name = "ResultPanel";
			this.Size = new System.Drawing.Size(744, 486);
			this.Resize += new System.EventHandler(this.ResultPanel_Resize);
			this.panelControls.ResumeLayout(false);
			this.panelControls.PerformLayout();
			this.panelBaselineMode.ResumeLayout(false);
			this.panelBaselineMode.PerformLayout();
            this.panelLegend.ResumeLayout(false);
            this.panelLegend.PerformLayout();
            this.ResumeLayout(false);
		}
		#endregion
	}
}
