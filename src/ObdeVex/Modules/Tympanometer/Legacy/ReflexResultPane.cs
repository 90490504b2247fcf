/*
 * Shows one reflex test as a graph control with a bottom panel. The bottom panel lists that test's
 * signal level, reflex check box and canal volume, or, when the tympanometry record holds more
 * than four reflexes of the viewed type, shows the per-frequency results control instead. The
 * Test, TympTest and Type setters each store their value and call RefreshDisplay, which fills in
 * details only once both a record and a performed test are set. The pane subscribes to the test's
 * ReflexResultChanged event to keep the check box in step, and changes to the check box are
 * written back to the test's Result. DrawReflex and Draw render the same test onto a PDF graphics
 * surface, with a short or a fuller text footer under the graph.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using PdfSharp.Drawing;

using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
	public class ReflexResultPane : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Label labelCanalVolume;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Panel panelControls;
		private System.Windows.Forms.Label labelDb;
		private System.Windows.Forms.Label labelFreq;
		private ObdeVex.Modules.Tympanometer.Legacy.CheckControl checkReflex;
		private System.Windows.Forms.Label label1;
		private ObdeVex.Modules.Tympanometer.Legacy.ReflexResultsForFrequency reflexResultsForFrequency1;
		private System.Windows.Forms.Panel panelSingle;
		private ObdeVex.Modules.Tympanometer.Legacy.Reflex reflex1;
		private System.Windows.Forms.Label labelNotPerformed;

		/// <summary>
		/// Current test; replaced only through the Test setter, which moves the ReflexResultChanged
		/// subscription along with it.
		/// </summary>
		protected ReflexTest m_test;
		private ReflexType m_viewType;
		/// <summary>
		/// Record the test belongs to; RefreshDisplay counts that record's reflexes of the viewed
		/// type to pick the bottom layout.
		/// </summary>
		private TympTest m_tympTest;

		public bool IsLeft
		{
			get
			{
				return this.reflex1.IsLeft;
			}
			set
			{
				this.reflex1.IsLeft = value;
			}
		}

		/// <summary>
		/// Compact print form: the graph takes all but the bottom 8 points, and the footer gets
		/// "Reflex: " followed, 20 points right of centre, by a tick when Result is nonzero or a
		/// cross when it is zero. When the test is missing or was not performed, only the graph is
		/// drawn.
		/// </summary>
		public void DrawReflex(RectangleF availableRect, double baseDimension, XGraphics g)
		{

			XFont xFontHeader = new XFont("Arial", 8, XFontStyle.Regular);

			float bottomRectHeight = 8;

			XRect reflexRect = new XRect(availableRect.X,availableRect.Y,
				availableRect.Width, availableRect.Height-bottomRectHeight);

			XRect headerRect = new XRect(availableRect.X, reflexRect.Bottom,
				availableRect.Width, bottomRectHeight);

			XStringFormat format = new XStringFormat();
			format.Alignment = XStringAlignment.Center;

			double headerCenterX = headerRect.X + headerRect.Width/2;
			double headerCenterY= headerRect.Y;

			bool testWasPerformed = ( m_test != null ) && m_test.ReflexTestWasPerformed;
			if ( testWasPerformed  )
			{
				// Starts the text 2 points above the footer's top edge.
				headerCenterY-=2;
				g.DrawString("Reflex: ",xFontHeader,XBrushes.Black,headerCenterX,headerCenterY,format);
				if ( m_test.Result != 0  ) 
				{
					PrintUtils.Tick( g, PrintUtils.pGreen, headerCenterX+20, (float) headerCenterY );
				} 
				else 
				{
					PrintUtils.Cross( g, PrintUtils.pRed, (float) headerCenterX+20, (float) headerCenterY );
				}
				headerCenterY+=xFontHeader.Height;
			}

			reflex1.Draw(reflexRect,baseDimension,true,g);
		}

		/// <summary>
		/// With drawText false only the graph is drawn over the whole rectangle. Otherwise the
		/// graph loses the bottom 40 points (a 200-point rectangle leaves it 160). Those 40 points
		/// hold centred lines: the signal level in dB; "Reflex: " with a dash when not performed, a
		/// tick when Result is nonzero or a cross when it is zero; and, for a performed test, the
		/// canal volume shown as max compliance.
		/// </summary>
		public void Draw(XRect availableRect, double baseDimension, bool drawText,XGraphics g)
		{
			if ( ! drawText ) 
			{
				reflex1.Draw(availableRect,baseDimension,drawText,g);
				return;
			}

			float bottomRectHeight = 40;

			XRect reflexRect = new XRect(availableRect.X,availableRect.Y,
				availableRect.Width, availableRect.Height-bottomRectHeight);

			XRect headerRect = new XRect(availableRect.X, reflexRect.Bottom,
				availableRect.Width, bottomRectHeight);

			XFont xFont = new XFont("Arial", 8, XFontStyle.Regular);

			reflex1.Draw(reflexRect,baseDimension,drawText,g);
			
			double centerX = headerRect.X + headerRect.Width/2;
			double centerY= headerRect.Y;

			// The graph is already drawn at this point, so a missing test only leaves the footer
			// blank.
			if ( m_test == null )
			{
				return;
			}

			XStringFormat format = new XStringFormat();
			format.Alignment = XStringAlignment.Center;
			g.DrawString(m_test.ImpMeasCond.SignalLevel + " dB" ,xFont,XBrushes.Black,centerX,centerY,format);
			centerY+=xFont.Height;
			g.DrawString("Reflex: ",xFont,XBrushes.Black,centerX,centerY,format);

			if ( ! m_test.ReflexTestWasPerformed ) 
			{
				PrintUtils.Dash( g, PrintUtils.pBlack, (float) centerX+20, centerY);
			} 
			else 
			{
				if ( m_test.Result != 0  ) 
				{
					PrintUtils.Tick( g, PrintUtils.pGreen, centerX+20, centerY );
				} 
				else 
				{
					PrintUtils.Cross( g, PrintUtils.pRed, centerX+20, centerY );
				}

				centerY+=xFont.Height;
				g.DrawString("Max compliance: " + m_test.ImpMeasCond.CanalVol, xFont, XBrushes.Black, centerX, centerY, format);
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
				RefreshDisplay();
			}
			get
			{
				return this.m_viewType;
			}
		}

		public TympTest TympTest
		{
			set
			{
				m_tympTest = value;
				reflexResultsForFrequency1.Reading = value;
				RefreshDisplay();
			}
		}

		/// <summary>
		/// The model behind this control
		/// </summary>
		public ReflexTest Test
		{
			get
			{
				return m_test;
			}
			// Unhooks the old test before replacing it, so result changes on a previous test no
			// longer reach this pane's check box.
			set
			{
				if ( m_test != null ) 
				{
					m_test.ReflexResultChanged -= this.m_test_ReflexResultChanged;
				}
				m_test = value;
				if ( m_test != null ) 
				{
					m_test.ReflexResultChanged += this.m_test_ReflexResultChanged;
				}
				RefreshDisplay();
			}
		}

		/// <summary>
		/// Hides the detail panels, shows the not-performed label and clears the labels and graph
		/// when the record or test is missing or the test was not performed. Otherwise it fills
		/// them from the test's measurement conditions.
		/// </summary>
		private void RefreshDisplay()
		{
			if ( m_tympTest == null || m_test == null || ! m_test.ReflexTestWasPerformed )
			{
				this.panelSingle.Visible = false;
				this.panelControls.Visible = false;
				this.labelNotPerformed.Visible = true;
				this.checkReflex.Value = ValueEnum.Disabled;
				labelCanalVolume.Text = "";
				reflex1.Graph = null;
				this.labelDb.Text = "";
				this.labelFreq.Text = "";
				reflex1.Title = "";
				reflexResultsForFrequency1.Frequency = 0;
				
				return;
			}
			this.panelControls.Visible = true;
			this.panelSingle.Visible = true;
			this.labelNotPerformed.Visible = false;
			// The count covers the whole record rather than this test, so panes given the same
			// record and type all make the same layout choice.
			if ( m_tympTest.GetReflexesForType( m_viewType ).Count > 4 ) 
			{
				//need to show all the reflexes at the same frequency, but different signal gains
				reflexResultsForFrequency1.Visible = true;
				reflexResultsForFrequency1.Type = m_viewType;
				panelSingle.Visible=false;
			} 
			else 
			{
				reflexResultsForFrequency1.Visible=false;
				this.panelSingle.Visible=true;
			}
			reflex1.Graph = m_test;
			reflexResultsForFrequency1.dB = m_test.ImpMeasCond.SignalLevel;
			reflexResultsForFrequency1.Frequency = m_test.ImpMeasCond.Frequency;
			this.checkReflex.Visible = true;
			this.checkReflex.Value = ( m_test.Result == 0 ) ? ValueEnum.No : ValueEnum.Yes;
			labelCanalVolume.Text = m_test.ImpMeasCond.CanalVol.ToString();
			this.labelDb.Text = m_test.ImpMeasCond.SignalLevel + " dB";
			// A frequency of zero or below is labelled "Noise"; getTitle uses the same rule.
			if ( m_test.ImpMeasCond.Frequency > 0 ) 
			{
				this.labelFreq.Text = m_test.ImpMeasCond.Frequency + " Hz";
			} 
			else 
			{
				this.labelFreq.Text = "Noise";
			}
			reflex1.Title = getTitle(m_test);
		}

		/// <summary>
		/// Builds the graph title; for 95 dB at 1000 Hz it returns "Compliance\n95 dB, 1000
		/// Hz\n(ml)".
		/// </summary>
		private string getTitle(ReflexTest value)
		{
			string returnVal = "Compliance\n";
			returnVal += value.ImpMeasCond.SignalLevel + " dB, ";
			if ( value.ImpMeasCond.Frequency > 0 ) 
			{
				returnVal += value.ImpMeasCond.Frequency + " Hz\n";
			} 
			else 
			{
				returnVal += "Noise\n";
			}
			returnVal += "(ml)";
			return returnVal;
		}

		/// <summary>
		/// Keeps the check box in step when the test's result changes elsewhere: zero gives No, any
		/// other value gives Yes.
		/// </summary>
		private void m_test_ReflexResultChanged(ReflexTest rt, short result)
		{
			checkReflex.Value = ( result == 0 ) ? ValueEnum.No : ValueEnum.Yes;
		}

		public double YMin
		{
			set
			{
				reflex1.YMin = value;
			}
		}
		public double YMax
		{
			set
			{
				reflex1.YMax = value;
			}
		}


		public ReflexResultPane()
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
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelControls = new System.Windows.Forms.Panel();
			this.panelSingle = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.labelCanalVolume = new System.Windows.Forms.Label();
			this.checkReflex = new ObdeVex.Modules.Tympanometer.Legacy.CheckControl();
			this.labelDb = new System.Windows.Forms.Label();
			this.labelFreq = new System.Windows.Forms.Label();
			this.reflexResultsForFrequency1 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultsForFrequency();
			this.reflex1 = new ObdeVex.Modules.Tympanometer.Legacy.Reflex();
			this.labelNotPerformed = new System.Windows.Forms.Label();
			this.panelBottom.SuspendLayout();
			this.panelControls.SuspendLayout();
			this.panelSingle.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelBottom.Controls.Add(this.labelNotPerformed);
			this.panelBottom.Controls.Add(this.panelControls);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 362);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(581, 135);
			this.panelBottom.TabIndex = 1;
			this.panelBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelBottom_Paint);
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.panelSingle);
			this.panelControls.Controls.Add(this.labelFreq);
			this.panelControls.Controls.Add(this.reflexResultsForFrequency1);
			this.panelControls.Location = new System.Drawing.Point(210, 2);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(146, 126);
			this.panelControls.TabIndex = 12;
			// 
			// panelSingle
			// 
			this.panelSingle.Controls.Add(this.label1);
			this.panelSingle.Controls.Add(this.labelCanalVolume);
			this.panelSingle.Controls.Add(this.checkReflex);
			this.panelSingle.Controls.Add(this.labelDb);
			this.panelSingle.Location = new System.Drawing.Point(3, 20);
			this.panelSingle.Name = "panelSingle";
			this.panelSingle.Size = new System.Drawing.Size(143, 102);
			this.panelSingle.TabIndex = 17;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(41, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 13);
			this.label1.TabIndex = 16;
			this.label1.Text = "reflex?";
			// 
			// labelCanalVolume
			// 
			this.labelCanalVolume.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelCanalVolume.Location = new System.Drawing.Point(19, 39);
			this.labelCanalVolume.Name = "labelCanalVolume";
			this.labelCanalVolume.Size = new System.Drawing.Size(71, 16);
			this.labelCanalVolume.TabIndex = 3;
			this.labelCanalVolume.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// checkReflex
			// 
			this.checkReflex.Checked = true;
			this.checkReflex.Location = new System.Drawing.Point(19, 20);
			this.checkReflex.Margin = new System.Windows.Forms.Padding(4);
			this.checkReflex.Name = "checkReflex";
			this.checkReflex.Size = new System.Drawing.Size(16, 16);
			this.checkReflex.TabIndex = 15;
			this.checkReflex.Value = ObdeVex.Modules.Tympanometer.Legacy.ValueEnum.Yes;
			this.checkReflex.CheckChanged += new ObdeVex.Modules.Tympanometer.Legacy.CheckChangedDelegate(this.checkReflex_CheckChanged);
			// 
			// labelDb
			// 
			this.labelDb.AutoSize = true;
			this.labelDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelDb.Location = new System.Drawing.Point(32, 3);
			this.labelDb.Name = "labelDb";
			this.labelDb.Size = new System.Drawing.Size(38, 13);
			this.labelDb.TabIndex = 12;
			this.labelDb.Text = "xx dB";
			this.labelDb.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelDb.Click += new System.EventHandler(this.label1_Click);
			// 
			// labelFreq
			// 
			this.labelFreq.AutoSize = true;
			this.labelFreq.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelFreq.Location = new System.Drawing.Point(39, 0);
			this.labelFreq.Name = "labelFreq";
			this.labelFreq.Size = new System.Drawing.Size(38, 13);
			this.labelFreq.TabIndex = 14;
			this.labelFreq.Text = "xx Hz";
			this.labelFreq.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// reflexResultsForFrequency1
			// 
			this.reflexResultsForFrequency1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.reflexResultsForFrequency1.dB = 0;
			this.reflexResultsForFrequency1.Frequency = 0;
			this.reflexResultsForFrequency1.Location = new System.Drawing.Point(0, 13);
			this.reflexResultsForFrequency1.Margin = new System.Windows.Forms.Padding(4);
			this.reflexResultsForFrequency1.Name = "reflexResultsForFrequency1";
			this.reflexResultsForFrequency1.Reading = null;
			this.reflexResultsForFrequency1.Size = new System.Drawing.Size(142, 109);
			this.reflexResultsForFrequency1.TabIndex = 13;
			this.reflexResultsForFrequency1.Type = 0;
			// 
			// reflex1
			// 
			this.reflex1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.reflex1.BackColor = System.Drawing.Color.White;
			this.reflex1.Graph = null;
			this.reflex1.IsLeft = false;
			this.reflex1.Location = new System.Drawing.Point(0, 0);
			this.reflex1.Name = "reflex1";
			this.reflex1.Size = new System.Drawing.Size(581, 360);
			this.reflex1.TabIndex = 2;
			this.reflex1.Title = "";
			this.reflex1.YMax = 1;
			this.reflex1.YMin = 0;
			// 
			// labelNotPerformed
			// 
			this.labelNotPerformed.AutoSize = true;
			this.labelNotPerformed.Location = new System.Drawing.Point(0, 0);
			this.labelNotPerformed.Name = "labelNotPerformed";
			this.labelNotPerformed.Size = new System.Drawing.Size(105, 13);
			this.labelNotPerformed.TabIndex = 13;
			this.labelNotPerformed.Text = "No Reflex Performed";
			this.labelNotPerformed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelNotPerformed.Visible = false;
			this.labelNotPerformed.Click += new System.EventHandler(this.label2_Click);
			// 
			// ReflexResultPane
			// 
			this.Controls.Add(this.reflex1);
			this.Controls.Add(this.panelBottom);
			this.Name = "ReflexResultPane";
			this.Size = new System.Drawing.Size(581, 497);
			this.Resize += new System.EventHandler(this.ReflexResultPane_Resize);
			this.panelBottom.ResumeLayout(false);
			this.panelBottom.PerformLayout();
			this.panelControls.ResumeLayout(false);
			this.panelControls.PerformLayout();
			this.panelSingle.ResumeLayout(false);
			this.panelSingle.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private void checkReflexTestPassed_Click(object sender, System.EventArgs e)
		{
		}

		private void reflex4_Load(object sender, System.EventArgs e)
		{
		
		}

		private void Pressure_Click(object sender, System.EventArgs e)
		{
		
		}

		private void panelBottom_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		/// <summary>
		/// Centres the controls panel and the not-performed label, and fits the graph above the
		/// docked bottom panel; at width 581 the 146-wide controls panel goes to left (581-146)/2 =
		/// 217.
		/// </summary>
		private void ReflexResultPane_Resize(object sender, System.EventArgs e)
		{
			panelControls.Left = (Width-panelControls.Width)/2;
			reflex1.Width = this.Width;
			reflex1.Height = this.Height - panelBottom.Height;
			labelNotPerformed.Left = ( Width - labelNotPerformed.Width ) /2;
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}


		/// <summary>
		/// Writes the box back to the test as 1 for Yes and 0 for No. Disabled, which
		/// RefreshDisplay sets when nothing is shown, leaves Result as it is.
		/// </summary>
		private void checkReflex_CheckChanged(CheckControl control, ValueEnum newValue)
		{
			if ( m_test != null && newValue != ValueEnum.Disabled ) 
			{
				m_test.Result = (short) ( ( newValue == ValueEnum.Yes ) ? 1 : 0 );
			}
		}

		private void label2_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
