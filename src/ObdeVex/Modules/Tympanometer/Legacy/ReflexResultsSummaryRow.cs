/*
 * Shows the reflex results for one sound level as a label and four CheckControl columns, one per
 * frequency in ascending order. Any change to Reading, DbLevel or Type rebuilds the row through
 * setView. setView picks the TympTest's reflex tests of the current type at this level, sets each
 * check's state, and subscribes to ReflexResultChanged on tests that have curve points. User
 * clicks write Result back into those tests, and disableUpdates keeps that write and the rebuild
 * from triggering each other. Draw and ToString render the same states for PDF and text output.
 */
using System;
using System.Drawing;
using PdfSharp.Drawing;
using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
	/// <summary>
	/// Summary Class.  One per Intensity level.  4 CheckControls.
	/// </summary>
	public class ReflexResultsSummaryRow : System.Windows.Forms.UserControl
	{
		private TympTest		m_reading;
		/// <summary>
		/// Zero means no level is assigned; setView, Draw and ToString then show nothing.
		/// </summary>
		private short			m_dbLevel;
		/// <summary>
		/// Tests of the current type at this level with a non-zero frequency, sorted by frequency;
		/// the parent reads this list for its headers.
		/// </summary>
		private	System.Collections.ArrayList items;
		/// <summary>
		/// Per-column test whose ReflexResultChanged this row has subscribed to; each column's
		/// check handler writes into the same slot.
		/// </summary>
		private ReflexTest[]	tests = new ReflexTest[4];
		private ReflexType      m_viewType;
    private bool            disableUpdates=false;
		private System.ComponentModel.IContainer components = null;

		public ReflexResultsSummaryRow()
		{
			InitializeComponent();
		}

		public System.Collections.ArrayList Frequencies
		{
			get {return items;}
		}

		public TympTest Reading
		{
			get {return m_reading;}
			set
			{
				m_reading = value;
				setView();
			}
		}

		public short DbLevel
		{
			set
			{
				m_dbLevel = value;
				setView();
			}
		}
    
		/// <summary>
		/// Prints the level number, then one mark per column at the fifth-based centres the parent
		/// uses for its headers: a green tick for Yes, a black tick for DisabledYes, a red cross
		/// for No, a black cross for DisabledNo and a dash for anything else.
		/// </summary>
		public void Draw(double x, double y, double w, XGraphics g)
		{
			if (m_reading == null || m_dbLevel == 0) return;

			XFont			f = new XFont("Arial", 8 , XFontStyle.Regular);				
			double			d = w/5.0;

				g.DrawString(m_dbLevel.ToString(), f,XBrushes.Black, x, y+f.Height);
			CheckControl[]	cc = new CheckControl[]{checkControl1, checkControl2, checkControl3, checkControl4};
			for (int ix=0; ix<cc.Length; ix++)
			{
				double	xp = d*1.5 + d*ix + x;
				switch (cc[ix].Value)
				{
					case ValueEnum.Yes:
						PrintUtils.Tick(g,		PrintUtils.pGreen,	xp,	y); 
						break;
					case ValueEnum.DisabledYes:
						PrintUtils.Tick(g,		PrintUtils.pBlack,	xp,	y); 
						break;
					case ValueEnum.No:
						PrintUtils.Cross(g,	PrintUtils.pRed  ,	xp,	y); 
						break;
					case ValueEnum.DisabledNo:
						PrintUtils.Cross(g,	PrintUtils.pBlack  ,xp,	y); 
						break;
					default:
						PrintUtils.Dash (g,	PrintUtils.pBlack  ,xp,	y); 
						break;
				}
			}	
		}

		public override string ToString()
		{
			if (m_reading == null || m_dbLevel == 0) return "";

			// The level is padded to ten characters and each column adds six, so level 90 with
			// Yes, No and two empty columns gives "90", eight spaces, "Y     ", "N     " and
			// twelve spaces.
			string			s = m_dbLevel.ToString();
			while (s.Length<10) s += " ";
			CheckControl[]	cc = new CheckControl[]{checkControl1, checkControl2, checkControl3, checkControl4};
			for (int ix=0; ix<cc.Length; ix++)
			{
				switch (cc[ix].Value)
				{
					case ValueEnum.Yes:
					case ValueEnum.DisabledYes:
						s += "Y     ";
						break;
					case ValueEnum.No:
					case ValueEnum.DisabledNo:
						s += "N     ";
						break;
					default:
						s += "      ";
						break;
				}
			}

			return s;
		}

		/// <summary>
		/// Threshold, UncomfortableLoudness or UncommonSound
		/// </summary>
		public ReflexType Type
		{
			set
			{
				m_viewType = value;
				setView();
			}
			get {return m_viewType;}
		}

		//
		// VIEW methods
		//

		protected void setView()
		{
      // Stays set for the rebuild so the check handlers and the result-changed handler ignore
      // events raised while the checks are reset.
      disableUpdates=true;
			CheckControl[]	cc = new CheckControl[]{checkControl1, checkControl2, checkControl3, checkControl4};
			// Drops the subscriptions made by the previous rebuild before new ones are added.
			for (int ix=0; ix<4; ix++)
			{
				cc[ix].Value = ValueEnum.Disabled;
				if (tests[ix] != null)
					tests[ix].ReflexResultChanged -= new ReflexResultChangedDelegate(ReflexResultsSummaryRow_ReflexResultChanged);
			}

			if (m_reading == null || m_dbLevel == 0) 
			{
				labelDB.Text = "";
				for (int ix=0; ix<4; ix++) cc[ix].Value = ValueEnum.Disabled;
				return;
			}

			labelDB.Text = m_dbLevel.ToString();

			items = new System.Collections.ArrayList();
			// For level 90 with tests at 1000, 500 and 2000 Hz, the sort puts 500 in column 1,
			// 1000 in column 2 and 2000 in column 3, and column 4 stays Disabled.
			foreach (ReflexTest rt in m_reading.GetReflexesForType(m_viewType))
			{
				if (rt.ImpMeasCond.SignalLevel == m_dbLevel && rt.ImpMeasCond.Frequency != 0)
					items.Add(rt);
			}

			items.Sort(new Comp());

			for (int ix=0; ix<items.Count && ix<4; ix++)
			{
				ReflexTest rt = (ReflexTest)items[ix];
				if (rt==null || !rt.ReflexTestWasPerformed)
				{
					cc[ix].Value = ValueEnum.Disabled;
				}
				else
				{
					bool	b = rt.Result!=0;
					// Without curve points the stored result is shown in a Disabled state and the
					// test is not subscribed; with points the check shows Yes or No from a
					// non-zero Result and follows later changes.
					if (rt.ReflexCrv==null || rt.ReflexCrv.ReflexPoints.Length == 0)
					{
						if (!rt.ReflexTestWasPerformed)
						{
							cc[ix].Value = ValueEnum.Disabled;
						}
						else
						{
							cc[ix].Value = b ?  ValueEnum.DisabledYes : ValueEnum.DisabledNo;
						}
					}
					else
					{
						this.tests[ix] = rt;
						this.tests[ix].ReflexResultChanged+=new ReflexResultChangedDelegate(ReflexResultsSummaryRow_ReflexResultChanged);
						cc[ix].Value = b ?  ValueEnum.Yes : ValueEnum.No;
					}
				}
			}  
      disableUpdates=false;
		}

		/// <summary>
		/// Rebuilds the row when a subscribed test's result changes, unless the row is already
		/// mid-update.
		/// </summary>
		private void ReflexResultsSummaryRow_ReflexResultChanged(ReflexTest rt,short result)
		{
      if (disableUpdates) return;
			setView();
		}

		private void ReflexResultsSummaryRow_Load(object sender, System.EventArgs e)
		{	
		}
		#region References to sub-controls
		private System.Windows.Forms.Label labelDB;
		private CheckControl checkControl1;
		private CheckControl checkControl2;
		private CheckControl checkControl3;
		private CheckControl checkControl4;
		#endregion

		/// <summary>
		/// Reaction to the CheckChanged message/event.
		/// </summary>
		/// <param name="control">The CheckControl control that sent the message (i.e. was changed by the user).</param>
		/// <param name="newValue">The new value.</param>
		private void checkControl1_CheckChanged(CheckControl control, ValueEnum newValue)
		{
      // Yes stores 1 and any other value stores 0; the flag stops the resulting
      // ReflexResultChanged from rebuilding the row during the write.
      if (disableUpdates) return;
      disableUpdates=true;
			tests[0].Result = (short)(newValue == ValueEnum.Yes ? 1 : 0);
      disableUpdates=false;
		}

		/// <summary>
		/// Reaction to the CheckChanged message/event.
		/// </summary>
		/// <param name="control">The CheckControl control that sent the message (i.e. was changed by the user).</param>
		/// <param name="newValue">The new value.</param>
		private void checkControl2_CheckChanged(CheckControl control, ValueEnum newValue)
		{
      // Same as column 1, writing into tests[1].
      if (disableUpdates) return;
      disableUpdates=true;
			tests[1].Result = (short)(newValue == ValueEnum.Yes ? 1 : 0);
      disableUpdates=false;
		}

		/// <summary>
		/// Reaction to the CheckChanged message/event.
		/// </summary>
		/// <param name="control">The CheckControl control that sent the message (i.e. was changed by the user).</param>
		/// <param name="newValue">The new value.</param>
		private void checkControl3_CheckChanged(CheckControl control, ValueEnum newValue)
		{
      // Same as column 1, writing into tests[2].
      if (disableUpdates) return;
      disableUpdates=true;
			tests[2].Result = (short)(newValue == ValueEnum.Yes ? 1 : 0);
      disableUpdates=false;
		}

		/// <summary>
		/// Reaction to the CheckChanged message/event.
		/// </summary>
		/// <param name="control">The CheckControl control that sent the message (i.e. was changed by the user).</param>
		/// <param name="newValue">The new value.</param>
		private void checkControl4_CheckChanged(CheckControl control, ValueEnum newValue)
		{
			// Same as column 1, writing into tests[3].
			if (disableUpdates) return;
      disableUpdates=true;
			tests[3].Result = (short)(newValue == ValueEnum.Yes ? 1 : 0);
      disableUpdates=false;
		}

		/// <summary>
		/// Reaction to the Resize message/event.
		/// </summary>
		/// <param name="sender">The control tht sent the message.</param>
		/// <param name="e">Standard event args.</param>
		private void ReflexResultsSummaryRow_Resize(object sender, System.EventArgs e)
		{
			// Places the four checks at x=36 and then every (Width-52)/3 pixels; at the parent's
			// default width of 218 that gives 36, 91, 146 and 201.
			int				width = (Width-52) / 3;
			CheckControl[]	cs   = new CheckControl[]{checkControl1, checkControl2, checkControl3, checkControl4};
			int				xpos = 36;
			for (int ix=0; ix<4; ix++)
			{
				cs[ix].Left = xpos;
				xpos += width;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.labelDB = new System.Windows.Forms.Label();
			this.checkControl4 = new CheckControl();
			this.checkControl3 = new CheckControl();
			this.checkControl2 = new CheckControl();
			this.checkControl1 = new CheckControl();
			this.SuspendLayout();
			// 
			// labelDB
			// 
			this.labelDB.AutoSize = true;
			this.labelDB.Location = new System.Drawing.Point(0, 0);
			this.labelDB.Name = "labelDB";
			this.labelDB.Size = new System.Drawing.Size(0, 13);
			this.labelDB.TabIndex = 0;
			// 
			// checkControl4
			// 
			this.checkControl4.Checked = true;
			this.checkControl4.Location = new System.Drawing.Point(136, 0);
			this.checkControl4.Name = "checkControl4";
			this.checkControl4.Size = new System.Drawing.Size(16, 16);
			this.checkControl4.TabIndex = 5;
			this.checkControl4.Value = ValueEnum.Yes;
			this.checkControl4.CheckChanged += new CheckChangedDelegate(this.checkControl4_CheckChanged);
			// 
			// checkControl3
			// 
			this.checkControl3.Checked = true;
			this.checkControl3.Location = new System.Drawing.Point(103, 0);
			this.checkControl3.Name = "checkControl3";
			this.checkControl3.Size = new System.Drawing.Size(16, 16);
			this.checkControl3.TabIndex = 4;
			this.checkControl3.Value = ValueEnum.Yes;
			this.checkControl3.CheckChanged += new CheckChangedDelegate(this.checkControl3_CheckChanged);
			// 
			// checkControl2
			// 
			this.checkControl2.Checked = true;
			this.checkControl2.Location = new System.Drawing.Point(70, 0);
			this.checkControl2.Name = "checkControl2";
			this.checkControl2.Size = new System.Drawing.Size(16, 16);
			this.checkControl2.TabIndex = 3;
			this.checkControl2.Value = ValueEnum.Yes;
			this.checkControl2.CheckChanged += new CheckChangedDelegate(this.checkControl2_CheckChanged);
			// 
			// checkControl1
			// 
			this.checkControl1.Checked = true;
			this.checkControl1.Location = new System.Drawing.Point(36, 0);
			this.checkControl1.Name = "checkControl1";
			this.checkControl1.Size = new System.Drawing.Size(16, 16);
			this.checkControl1.TabIndex = 2;
			this.checkControl1.Value = ValueEnum.Yes;
			this.checkControl1.CheckChanged += new CheckChangedDelegate(this.checkControl1_CheckChanged);
			// 
			// ReflexResultsSummaryRow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkControl4);
			this.Controls.Add(this.checkControl3);
			this.Controls.Add(this.checkControl2);
			this.Controls.Add(this.checkControl1);
			this.Controls.Add(this.labelDB);
			this.Name = "ReflexResultsSummaryRow";
			this.Size = new System.Drawing.Size(153, 17);
			this.Load += new System.EventHandler(this.ReflexResultsSummaryRow_Load);
			this.Resize += new System.EventHandler(this.ReflexResultsSummaryRow_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

	}
}
