/*
 * A user control that plots time against compliance from an IReflexTest's points in an embedded
 * ZedGraph pane, both on screen and into a PdfSharp XGraphics. Setting Graph or Title, or resizing
 * the control, runs UpdateGraph to rebuild the pane, which shows a grey placeholder with hidden
 * axes while no reading is set. Draw reuses the curve and styling from the last UpdateGraph and
 * only overrides the pane rectangle, base dimension and title visibility.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZedGraph;
using PdfSharp.Drawing;
using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
	public class Reflex : UserControl
	{
		private ZedGraphControl zedGraphControl1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The reading whose curve is plotted; null means the placeholder is shown and Draw does
		/// nothing.
		/// </summary>
		protected IReflexTest		m_reading;
		/// <summary>
		/// Picks the curve color: blue when true, red when false.
		/// </summary>
		private bool				m_isLeft;
		private double				_ymin = 0d;
		private double				_ymax = 0d;
		private string				_title = "";
		public bool IsLeft
		{
			get{ return m_isLeft; }
			set{ m_isLeft = value; }
		}

		/// <summary>
		/// Renders nothing without a reading. Otherwise it changes PaneRect and BaseDimension on
		/// the shared pane, and these stay until the next UpdateGraph resets BaseDimension.
		/// </summary>
		public void Draw( XRect rect, double baseDimension, bool displayTitle, XGraphics g) 
		{
			if( m_reading == null )
				return;
			zedGraphControl1.GraphPane.PaneRect = rect;
			zedGraphControl1.GraphPane.BaseDimension = baseDimension;
			zedGraphControl1.GraphPane.IsShowTitle = displayTitle;
			zedGraphControl1.GraphPane.Draw( g );
		}

		public double YMax
		{
			get{ return _ymax; }
			set
			{
				_ymax = value; 
				CalcRange();
			}
		}

		public double YMin
		{
			get{ return _ymin; }
			set
			{
				_ymin = value; 
				CalcRange();
			}
		}

		/// <summary>
		/// Pins the Y axis to 0 to 0.2, whatever YMin and YMax hold.
		/// </summary>
		private void CalcRange()
		{
			zedGraphControl1.GraphPane.YAxis.Min = 0;
			zedGraphControl1.GraphPane.YAxis.Max = 0.2;
		}

		/// <summary>
		/// Picks the tick step from the current Y span, and each later test overrides the earlier
		/// one. A span of 0.35 passes the 0.2 and 0.3 tests but not 0.4, giving 0.06. Above 0.6 the
		/// step is a fifth of the span, so the axis shows five steps.
		/// </summary>
		private void _CalcRange()
		{
			double range = this.zedGraphControl1.GraphPane.YAxis.Max - this.zedGraphControl1.GraphPane.YAxis.Min;
			double aStep = 0.02;
			if( range > 0.200d )
				aStep = 0.04;
			if( range > 0.300d )
				aStep = 0.06;
			if( range > 0.400d )
				aStep = 0.08;
			if( range > 0.500d )
				aStep = 0.1;
			if( range > 0.600d )
				aStep = 0.2 * range;
			zedGraphControl1.GraphPane.YAxis.Step = aStep;
		}

		public string Title
		{
			get{ return _title; }
			set
			{
				_title = value;
				UpdateGraph();
				// Assigned after UpdateGraph because the placeholder branch clears the pane title,
				// so the new title still appears when there is no reading.
				zedGraphControl1.GraphPane.Title = _title; 
			}
		}

		public IReflexTest Graph 
		{
			get{ return m_reading; }
			set
			{
				m_reading = value;
				UpdateGraph();
			}
		}

		private void UpdateGraph()
		{
			zedGraphControl1.GraphPane.AspectRatio = 25.0 / 40;
			CalcRange();
			// For example, a width of 480 pixels gives 5 inches, and multiplying by 5 gives a base
			// dimension of 25. This keeps fonts scaled to the control's width.
			double aBaseDimension = Width * 0.010416666666666666; // pixels to inches at 96 dpi
			aBaseDimension *= 5;
			zedGraphControl1.GraphPane.BaseDimension = aBaseDimension; 

			zedGraphControl1.GraphPane.IsPaneFramed = false;
			zedGraphControl1.GraphPane.Legend.IsVisible = false;
			zedGraphControl1.BorderStyle = BorderStyle.None;
			
			if( Graph == null)
			{
				zedGraphControl1.GraphPane.Title = "";
				zedGraphControl1.GraphPane.XAxis.Title = "ms";
				zedGraphControl1.GraphPane.YAxis.Title = "";

				zedGraphControl1.GraphPane.AxisBackColor = XColors.LightGray;
				zedGraphControl1.GraphPane.IsAxisFramed = true;
				zedGraphControl1.GraphPane.AxisFrameColor = XColors.DarkGray;

				zedGraphControl1.GraphPane.XAxis.IsVisible = false;
				zedGraphControl1.GraphPane.YAxis.IsVisible = false;

				zedGraphControl1.GraphPane.XAxis.Color = XColors.DarkGray;
				zedGraphControl1.GraphPane.YAxis.Color = XColors.DarkGray;
				zedGraphControl1.GraphPane.Y2Axis.Color = XColors.DarkGray;

				zedGraphControl1.GraphPane.PaneBackColor = XColors.LightGray;

				zedGraphControl1.GraphPane.AxisChange();
				zedGraphControl1.GraphPane.CurveList.Clear();
				zedGraphControl1.Invalidate();
				return;
			}


			zedGraphControl1.GraphPane.Title = _title;
			zedGraphControl1.GraphPane.AxisBackColor = XColors.White;
			zedGraphControl1.GraphPane.IsAxisFramed = true;
			zedGraphControl1.GraphPane.AxisFrameColor = XColors.Black;

			zedGraphControl1.GraphPane.XAxis.IsVisible = true;
			zedGraphControl1.GraphPane.YAxis.IsVisible = true;

			zedGraphControl1.GraphPane.XAxis.Color = XColors.Black;
			zedGraphControl1.GraphPane.YAxis.Color = XColors.Black;
			zedGraphControl1.GraphPane.Y2Axis.Color = XColors.Black;

			zedGraphControl1.GraphPane.PaneBackColor = XColors.White;

			int fSize = 10;
			zedGraphControl1.GraphPane.FontSpec.Size = fSize;
			zedGraphControl1.GraphPane.YAxis.ScaleFontSpec.Size = fSize;  
			zedGraphControl1.GraphPane.YAxis.TitleFontSpec.Size = fSize; 
			zedGraphControl1.GraphPane.XAxis.TitleFontSpec.Size = fSize; 
			zedGraphControl1.GraphPane.XAxis.ScaleFontSpec.Size = fSize; 

			// X ticks every 600 time units.
			zedGraphControl1.GraphPane.XAxis.Step = 200 * 3;

			int nPoints = m_reading.ReflexCrv.ReflexPoints.Length;
			double[] ydata = new double[nPoints];
			double[] xdata = new double[nPoints];
			
			double min = double.MaxValue;
			// The first point is the baseline, so the plotted curve starts at zero. For example,
			// Arg1 values of 1200 and 1250 become y values of 0 and 0.05. This requires at least
			// one point, because index 0 is read unconditionally.
			double startCurveValue = m_reading.ReflexCrv.ReflexPoints[0].Compliance.Arg1 / 1000;
			for( int i = nPoints-1; i >= 0; i-- )
			{
				double cv = m_reading.ReflexCrv.ReflexPoints[i].Compliance.Arg1 / 1000;
				if( cv < min )
					min = cv;
			}
			for( int i = nPoints-1; i >= 0; i-- )
			{
				xdata[i] = m_reading.ReflexCrv.ReflexPoints[i].Time;
				ydata[i] = (m_reading.ReflexCrv.ReflexPoints[i].Compliance.Arg1 / 1000 - startCurveValue);
			}

			zedGraphControl1.GraphPane.CurveList.Clear();
			// The curve is drawn as a line only; its marker symbol is hidden.
			zedGraphControl1.GraphPane.AddCurve("Result",
				xdata, ydata, 
				( m_isLeft ? XColors.Blue : XColors.Red), SymbolType.XCross).Symbol.IsVisible = false;
		
			// AxisChange recalculates the axis scales from the new data before the repaint is
			// requested.
			zedGraphControl1.GraphPane.AxisChange();
			zedGraphControl1.Invalidate();

		}

		/// <summary>
		/// Rebuilding on resize recomputes the base dimension from the new width.
		/// </summary>
		private void Reflex_Resize(object sender, System.EventArgs e)
		{
			UpdateGraph();
		}

		public Reflex()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
			this.SuspendLayout();
			// 
			// zedGraphControl1
			// 
			this.zedGraphControl1.BackColor = System.Drawing.SystemColors.Control;
			this.zedGraphControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.zedGraphControl1.Location = new System.Drawing.Point(0, 0);
			this.zedGraphControl1.Margin = new System.Windows.Forms.Padding(0);
			this.zedGraphControl1.Name = "zedGraphControl1";
			this.zedGraphControl1.Size = new System.Drawing.Size(544, 512);
			this.zedGraphControl1.TabIndex = 0;
			// 
			// Reflex
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.zedGraphControl1);
			this.Name = "Reflex";
			this.Size = new System.Drawing.Size(544, 512);
			this.Resize += new System.EventHandler(this.Reflex_Resize);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
