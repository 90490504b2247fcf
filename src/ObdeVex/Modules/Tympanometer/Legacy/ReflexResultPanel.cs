/*
 * Lays out four reflex result panes side by side, one per reflex test of the chosen type in a
 * tympanometry record, and prints them in several arrangements. Setting Reading or Type calls
 * UpdateView. UpdateView picks up to four tests that have reflex curves, orders them by frequency,
 * computes one Y range shared by all graphs, and hands each pane its type, test and record. The
 * Draw methods split a target rectangle among the same four panes for PDF output and frame the
 * whole area in black, while the Resize handler keeps the on-screen panes in equal columns.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PdfSharp.Drawing;

using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
	public class ReflexResultPanel : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		protected ObdeVex.Modules.Tympanometer.Model.TympTest m_reading;
		protected ObdeVex.Modules.Tympanometer.Model.ReflexType m_viewType;

		#region private fields
		private ObdeVex.Modules.Tympanometer.Legacy.ReflexResultPane reflexResultPane1;
		private ObdeVex.Modules.Tympanometer.Legacy.ReflexResultPane reflexResultPane2;
		private ObdeVex.Modules.Tympanometer.Legacy.ReflexResultPane reflexResultPane3;
		private ObdeVex.Modules.Tympanometer.Legacy.ReflexResultPane reflexResultPane4;
		#endregion

		/// <summary>
		/// Prints four equal columns with each pane's full text footer; a 400-point-wide rectangle
		/// gives 100-point columns at offsets 0, 100, 200 and 300.
		/// </summary>
		public void Draw(XRect rect, double baseDimension,bool drawText, XGraphics g)
		{
			double paneWidth = rect.Width/4;

			XRect reflex1 = new XRect(rect.X,rect.Y,paneWidth,rect.Height);
			XRect reflex2 = new XRect(rect.X+paneWidth,rect.Y,paneWidth,rect.Height);
			XRect reflex3 = new XRect(rect.X+paneWidth*2,rect.Y,paneWidth,rect.Height);
			XRect reflex4 = new XRect(rect.X+paneWidth*3,rect.Y,paneWidth,rect.Height);

			reflexResultPane1.Draw(reflex1,baseDimension,drawText,g);
			reflexResultPane2.Draw(reflex2,baseDimension,drawText,g);
			reflexResultPane3.Draw(reflex3,baseDimension,drawText,g);
			reflexResultPane4.Draw(reflex4,baseDimension,drawText,g);

			g.DrawRectangle(XPens.Black, rect.Left, rect.Top,rect.Width,rect.Height );
		}

		/// <summary>
		/// Same four columns as Draw, but each pane uses its compact DrawReflex footer.
		/// </summary>
		public void DrawRow(RectangleF rect, double baseDimension, XGraphics g)
		{
			float paneWidth = rect.Width/4;

			RectangleF reflex1 = new RectangleF(rect.X,rect.Y,paneWidth,rect.Height);
			RectangleF reflex2 = new RectangleF(rect.X+paneWidth,rect.Y,paneWidth,rect.Height);
			RectangleF reflex3 = new RectangleF(rect.X+paneWidth*2,rect.Y,paneWidth,rect.Height);
			RectangleF reflex4 = new RectangleF(rect.X+paneWidth*3,rect.Y,paneWidth,rect.Height);

			reflexResultPane1.DrawReflex(reflex1,baseDimension,g);
			reflexResultPane2.DrawReflex(reflex2,baseDimension,g);
			reflexResultPane3.DrawReflex(reflex3,baseDimension,g);
			reflexResultPane4.DrawReflex(reflex4,baseDimension,g);

			g.DrawRectangle(XPens.Black, rect.Left, rect.Top,rect.Width,rect.Height );
		}
		
		/// <summary>
		/// Arranges the four panes in a 2-by-2 grid in reading order: first and second on top,
		/// third and fourth below.
		/// </summary>
		public void DrawCluster(RectangleF rect, double baseDimension, XGraphics g)
		{
			float paneWidth = rect.Width/2;
			float paneHeight = rect.Height/2;

			RectangleF reflex1 = new RectangleF(rect.X,rect.Y,paneWidth,paneHeight);
			RectangleF reflex2 = new RectangleF(rect.X+paneWidth,rect.Y,paneWidth,paneHeight);

			RectangleF reflex3 = new RectangleF(rect.X,rect.Y+paneHeight,paneWidth,paneHeight);
			RectangleF reflex4 = new RectangleF(rect.X+paneWidth,rect.Y+paneHeight,paneWidth,paneHeight);


			reflexResultPane1.DrawReflex(reflex1,baseDimension,g);
			reflexResultPane2.DrawReflex(reflex2,baseDimension,g);
			reflexResultPane3.DrawReflex(reflex3,baseDimension,g);
			reflexResultPane4.DrawReflex(reflex4,baseDimension,g);

			g.DrawRectangle(XPens.Black, rect.Left, rect.Top,rect.Width,rect.Height );
		}

		/// <summary>
		/// Stacks the four panes top to bottom, each a quarter of the height, drawing graphs only
		/// with no text footer.
		/// </summary>
		public void DrawVertical(XRect rect, double baseDimension, XGraphics g)
		{
			double paneHeight = rect.Height/4;

			XRect reflex1 = new XRect(rect.X,rect.Y,rect.Width,paneHeight);
			XRect reflex2 = new XRect(rect.X,rect.Y+paneHeight*1,rect.Width,paneHeight);
			XRect reflex3 = new XRect(rect.X,rect.Y+paneHeight*2,rect.Width,paneHeight);
			XRect reflex4 = new XRect(rect.X,rect.Y+paneHeight*3,rect.Width,paneHeight);

			reflexResultPane1.Draw(reflex1, baseDimension,false,g);
			reflexResultPane2.Draw(reflex2, baseDimension,false,g);
			reflexResultPane3.Draw(reflex3, baseDimension,false,g);
			reflexResultPane4.Draw(reflex4, baseDimension,false,g);

			g.DrawRectangle(XPens.Black, rect.Left, rect.Top,rect.Width,rect.Height );
		}

		/// <summary>
		/// Setting applies the side to all four panes; reading returns the first pane's value.
		/// </summary>
		public bool IsLeft
		{
			set
			{
				this.reflexResultPane1.IsLeft = value;
				this.reflexResultPane2.IsLeft = value;
				this.reflexResultPane3.IsLeft = value;
				this.reflexResultPane4.IsLeft = value;
			}
			get
			{
				return reflexResultPane1.IsLeft;
			}
		}
		/// <summary>
		/// What type of data we are looking at
		/// </summary>
		public ReflexType Type
		{
			set
			{
				this.m_viewType = value;
				UpdateView();
			}
			get
			{
				return this.m_viewType;
			}
		}

		/// <summary>
		/// The model behind this  pane
		/// </summary>
		public TympTest Reading
		{
			set
			{
				m_reading = value;
				UpdateView();
			}
			get
			{
				return this.m_reading;
			}
		}

		private void UpdateView()
		{
			// With no record every pane's test is cleared, so each pane shows its not-performed
			// state.
			if ( m_reading == null ) {
				this.reflexResultPane1.Test = null;
				this.reflexResultPane2.Test = null;
				this.reflexResultPane3.Test = null;
				this.reflexResultPane4.Test = null;
				return;
			}
			ReflexTest[] nonNullReflexes = TestsToShow;

			nonNullReflexes = SortTests(nonNullReflexes);

			// Both extremes start at 0, so the shared range always includes zero even when every
			// curve lies wholly above or below it.
			double minMax = 0;
			double maxMax = 0;
			foreach (ReflexTest reflex in nonNullReflexes) 
			{
				if ( reflex != null ) 
				{
					double min = reflex.YMin;
					double max = reflex.YMax;
					if ( min < minMax ) 
					{
						minMax = min;
					}
					if ( max > maxMax ) 
					{
						maxMax = max;
					}
				}
			}

			//round to 2/100's
			minMax = ( (int) ( minMax*100)-1) /100f;
			// Together with the line above, this truncates toward zero and then steps 0.01
			// outward. A minimum of -0.034 gives (int)-3.4 = -3, minus 1, so -0.04; a maximum of
			// 0.567 gives 56, plus 1, so 0.57.
			maxMax = ( (int) ( maxMax*100)+1) /100f;

			this.reflexResultPane1.YMin = minMax;
			this.reflexResultPane1.YMax = maxMax;
			this.reflexResultPane2.YMin = minMax;
			this.reflexResultPane2.YMax = maxMax;
			this.reflexResultPane3.YMin = minMax;
			this.reflexResultPane3.YMax = maxMax;
			this.reflexResultPane4.YMin = minMax;
			this.reflexResultPane4.YMax = maxMax;
			ReflexResultPane[] resultsPanes = {reflexResultPane1,reflexResultPane2,reflexResultPane3,reflexResultPane4};

			m_reading.ReflexFrequenciesUsed();
			// Type and Test are set before TympTest because each setter refreshes the pane, and a
			// pane shows details only once its record is set. The last assignment therefore
			// refreshes with all three in place. Indexing up to four is sound because TestsToShow
			// returns four entries and SortTests returns either a new four-slot array or that same
			// input.
			for ( int i = 0; i < resultsPanes.Length; i++ )
			{
				resultsPanes[i].Type = m_viewType;
				resultsPanes[i].Test = nonNullReflexes[i];
				resultsPanes[i].TympTest = m_reading;
			}
		}

		/// <summary>
		/// Places each test in a fixed slot by frequency: 1000 Hz in slot 1, 2000 Hz in slot 2,
		/// 4000 Hz in slot 3 and any other frequency in slot 0, leaving unfilled slots null. If two
		/// tests claim one slot, for example two at 1000 Hz or one at 500 Hz and one at 3000 Hz,
		/// the input array is returned in its original order.
		/// </summary>
		protected ReflexTest[] SortTests(ReflexTest[] tests) 
		{
			//order tests by frequency: other frequencies first, then 1k, 2k, 4k
			ReflexTest[] returnVal = new ReflexTest[4];
			foreach ( ReflexTest test in tests ) {
				if ( test == null ) 
				{
					continue;
				}
				int index = 0;
				if ( test.ImpMeasCond.Frequency == 1000 ) 
				{
					index = 1;
				} 
				else if ( test.ImpMeasCond.Frequency == 2000 ) 
				{
					index = 2;
				} 
				else if ( test.ImpMeasCond.Frequency == 4000 ) 
				{
					index = 3;
				}
				if ( returnVal[index] != null) 
				{
					//uh oh, not sure how to order this, so just return what we have
					return tests;
				}
				returnVal[index] = test;
			}
			return returnVal;
		}

		/// <summary>
		/// Returns a four-element array holding, in record order, the first four tests of the
		/// viewed type that have a reflex curve, with unused entries left null. It reads m_reading
		/// directly, so callers check it for null first.
		/// </summary>
		protected ReflexTest[] TestsToShow
		{
			get
			{
				ReflexTest[] returnVal = new ReflexTest[4];
				List<ReflexTest> testsWithCurves = new List<ReflexTest>();
				foreach ( ReflexTest test in m_reading.GetReflexesForType( m_viewType ) ) 
				{
					if ( test.HasReflexCurve ) 
					{
						testsWithCurves.Add(test);
					}
				}
				for ( int i = 0; i < 4 && i < testsWithCurves.Count; i++) 
				{
					returnVal[i] = testsWithCurves[i];
				}
				return returnVal;
			}
		}
		/// <summary>
		/// Builds a new array on each call, in column order.
		/// </summary>
		protected ReflexResultPane[] ResultsPanes
		{
			get
			{
				return new ReflexResultPane[] {reflexResultPane1, reflexResultPane2, reflexResultPane3, reflexResultPane4};
			}
		}

		public ReflexResultPanel()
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
			this.reflexResultPane4 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultPane();
			this.reflexResultPane3 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultPane();
			this.reflexResultPane2 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultPane();
			this.reflexResultPane1 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultPane();
			this.SuspendLayout();
			// 
			// reflexResultPane4
			// 
			this.reflexResultPane4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.reflexResultPane4.IsLeft = false;
			this.reflexResultPane4.Location = new System.Drawing.Point(426, 0);
			this.reflexResultPane4.Name = "reflexResultPane4";
			this.reflexResultPane4.Size = new System.Drawing.Size(134, 376);
			this.reflexResultPane4.TabIndex = 1;
			this.reflexResultPane4.Test = null;
			this.reflexResultPane4.Load += new System.EventHandler(this.reflexResultPane4_Load);
			// 
			// reflexResultPane3
			// 
			this.reflexResultPane3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.reflexResultPane3.IsLeft = false;
			this.reflexResultPane3.Location = new System.Drawing.Point(257, 0);
			this.reflexResultPane3.Name = "reflexResultPane3";
			this.reflexResultPane3.Size = new System.Drawing.Size(134, 376);
			this.reflexResultPane3.TabIndex = 1;
			this.reflexResultPane3.Test = null;
			// 
			// reflexResultPane2
			// 
			this.reflexResultPane2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.reflexResultPane2.IsLeft = false;
			this.reflexResultPane2.Location = new System.Drawing.Point(126, 0);
			this.reflexResultPane2.Name = "reflexResultPane2";
			this.reflexResultPane2.Size = new System.Drawing.Size(134, 376);
			this.reflexResultPane2.TabIndex = 1;
			this.reflexResultPane2.Test = null;
			// 
			// reflexResultPane1
			// 
			this.reflexResultPane1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.reflexResultPane1.IsLeft = false;
			this.reflexResultPane1.Location = new System.Drawing.Point(0, 0);
			this.reflexResultPane1.Name = "reflexResultPane1";
			this.reflexResultPane1.Size = new System.Drawing.Size(131, 376);
			this.reflexResultPane1.TabIndex = 0;
			this.reflexResultPane1.Test = null;
			// 
			// ReflexResultPanel
			// 
			this.Controls.Add(this.reflexResultPane4);
			this.Controls.Add(this.reflexResultPane3);
			this.Controls.Add(this.reflexResultPane2);
			this.Controls.Add(this.reflexResultPane1);
			this.Name = "ReflexResultPanel";
			this.Size = new System.Drawing.Size(560, 376);
			this.Resize += new System.EventHandler(this.ReflexResultPanel_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		private void checkReflexTestPassed_Click(object sender, System.EventArgs e)
		{
		}

		private void reflex4_Load(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Integer division can leave up to three pixels unused at the right: width 563 gives
		/// 140-pixel panes at 0, 140, 280 and 420. The first pane keeps its designer position of 0,
		/// and all four take the full height.
		/// </summary>
		private void ReflexResultPanel_Resize(object sender, System.EventArgs e)
		{
			Console.WriteLine("ReflexResultPanel resize w=" + Width);
			int paneWidth = this.Width / 4;
			reflexResultPane1.Width = paneWidth;
			reflexResultPane2.Width = paneWidth;
			reflexResultPane3.Width = paneWidth;
			reflexResultPane4.Width = paneWidth;

			reflexResultPane2.Left = paneWidth;
			reflexResultPane3.Left = paneWidth * 2;
			reflexResultPane4.Left = paneWidth * 3;

			// Resize height as well
			reflexResultPane1.Height = Height;
			reflexResultPane2.Height = Height;
			reflexResultPane3.Height = Height;
			reflexResultPane4.Height = Height;
		}

		private void reflexResultPane4_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
