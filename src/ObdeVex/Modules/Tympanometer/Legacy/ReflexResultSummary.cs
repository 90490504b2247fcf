/*
 * Shows the reflex results of one TympTest and ReflexType as a grid of up to four sound levels by
 * four frequencies, both on screen and in PDF output. Setting Reading or Type pushes the type, the
 * levels and the reading down to four ReflexResultsSummaryRow children. It then copies the
 * frequency headers from the first row into the four labels. DoResize lines the header labels up
 * with the check columns that each row places in its own resize handler. Draw repeats the layout
 * on an XGraphics: a title, rows row4 down to row1, then the headers.
 */
using System;
using System.Drawing;
using PdfSharp.Drawing;
using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
	/// <summary>
	/// Summary Class.  Consists of 4 ReflexResultsSummaryRow objects,
	/// one for each of the intensity levels for which reflex tests
	/// were conducted.
	/// </summary>
	public class ReflexResultSummary : System.Windows.Forms.UserControl
	{
		private TympTest   m_reading;
		private ReflexType m_viewType;
		private System.ComponentModel.IContainer components = null;

		public ReflexResultSummary()
		{
			InitializeComponent();
		}
		#region References to subcontrols
		private ReflexResultsSummaryRow reflexResultsSummaryRow1;
		private ReflexResultsSummaryRow reflexResultsSummaryRow2;
		private ReflexResultsSummaryRow reflexResultsSummaryRow3;
		private ReflexResultsSummaryRow reflexResultsSummaryRow4;
		private System.Windows.Forms.Label labelFreq1;
		private System.Windows.Forms.Label labelFreq2;
		private System.Windows.Forms.Label labelFreq3;
		private System.Windows.Forms.Label labelFreq4;
		private System.Windows.Forms.Label label1;
		#endregion

		private void ReflexResultSummary_Load(object sender, System.EventArgs e)
		{		
		}

		/// <summary>
		/// Lays out a title line, four row lines and a header line, each one font height below the
		/// last, starting at y. The width is split into fifths, and the column centres sit at 1.5,
		/// 2.5, 3.5 and 4.5 fifths, the same positions ReflexResultsSummaryRow.Draw uses for its
		/// marks; for width 200 that gives x+60, x+100, x+140 and x+180.
		/// </summary>
		public void Draw(double x, double y, double width, XGraphics g)
		{
			XFont		f = new XFont("Arial", 8 , XFontStyle.Regular);
			XStringFormat	sf = new XStringFormat();
			sf.Alignment = XStringAlignment.Center;
			g.DrawString("Reflex (Hz/dB)", f, XBrushes.Black, x+width/2, y, sf);

			y += f.Height;
			// Row4 is printed first so the order matches the designer layout, which puts row4 at
			// the top.
			reflexResultsSummaryRow4.Draw(x, y, width, g);
			y += f.Height;
			reflexResultsSummaryRow3.Draw(x, y, width, g);
			y += f.Height;
			reflexResultsSummaryRow2.Draw(x, y, width, g);
			y += f.Height;
			reflexResultsSummaryRow1.Draw(x, y, width, g);
			y += f.Height;

			System.Windows.Forms.Label[]	l = new System.Windows.Forms.Label[]{labelFreq1, labelFreq2, labelFreq3, labelFreq4};
			
			double				d = width/5.0;

			for (int ix=0; ix<4; ix++)
			{
				double			xp = d*1.5 + d*ix + x;
				string			s = l[ix].Text;
				g.DrawString(s,f, XBrushes.Black, xp, y, sf);
			}
		}
		public TympTest Reading
		{
			get {return m_reading;}
			set 
			{
				m_reading = value;
				UpdateView();
			}
		}

		public ReflexType Type
		{
			get{return m_viewType;}
			set
			{
				m_viewType = value;
				UpdateView();
			}
		}

		#region Helper methods
		private void UpdateView()
		{
			ReflexResultsSummaryRow[]	rows = new ReflexResultsSummaryRow[]{reflexResultsSummaryRow1, reflexResultsSummaryRow2, reflexResultsSummaryRow3, reflexResultsSummaryRow4};
			System.Windows.Forms.Label[]	l = new System.Windows.Forms.Label[]{labelFreq1, labelFreq2, labelFreq3, labelFreq4};

			// Type is set before Reading and DbLevel so that each row filters its tests by the
			// current type when it rebuilds.
			foreach (var row in rows) row.Type = this.Type;

			if (m_reading == null)
			{
				foreach (var row in rows) row.Reading = null;
				foreach (var lx in l) lx.Text = "";
				return;
			}

			// Each entry is unboxed as short below, so the list must hold boxed short values; only
			// the first four levels get a row.
			System.Collections.ArrayList indexes = m_reading.ReflexLevelsUsed(m_viewType);

			if (indexes.Count == 0)
			{
				foreach (var row in rows) row.Reading = null;
				foreach (var lx in l) lx.Text = "";
				return;
			}

			int ix;
			for (ix=0; ix<indexes.Count && ix<4; ix++)
			{
				rows[ix].DbLevel = (short)indexes[ix];
				rows[ix].Reading = m_reading;
			}
			// Unused rows get level 0, which makes their setView and Draw show nothing even though
			// their Reading is left as it was.
			for (;ix<4; ix++) rows[ix].DbLevel = 0;

			// Headers come only from the first row's sorted frequency list and label the columns
			// of every row.
			System.Collections.ArrayList	freqs = reflexResultsSummaryRow1.Frequencies;
			if (freqs!=null)
			{
				for (ix=0; ix<freqs.Count && ix<4; ix++) l[ix].Text = ((ReflexTest)freqs[ix]).ImpMeasCond.Frequency.ToString();
				for (;ix<4; ix++) l[ix].Text = "";

				DoResize();
			}
		}
		#endregion

		#region Resize methods
		private void ReflexResultSummary_Resize(object sender, System.EventArgs e)
		{
			DoResize();
		}

		/// <summary>
		/// Position the alignment of both the rows and the column definitions.
		/// </summary>
		private void DoResize()
		{
			ReflexResultsSummaryRow[]	rows = new ReflexResultsSummaryRow[]{reflexResultsSummaryRow1, reflexResultsSummaryRow2, reflexResultsSummaryRow3,reflexResultsSummaryRow4};
			for (int ix=0; ix<4; ix++)
			{
				rows[ix].Width = this.Width;
			}
			// Takes 52 pixels off the width and splits the rest into three steps starting at x=36.
			// At the default width of 218, the first three headers centre on 36, 91 and 146 and
			// the fourth is right-aligned; the row checks start at the same offsets.
			int width = (this.Width-52) / 3;

			System.Windows.Forms.Label[]	l = new System.Windows.Forms.Label[]{labelFreq1, labelFreq2, labelFreq3, labelFreq4};

			int xpos = 36;
			for (int ix=0; ix<3; ix++)
			{
				l[ix].Left = xpos - l[ix].Width/2;
				xpos += width;
			}
			labelFreq4.Left = this.Width - labelFreq4.Width;
		}
		#endregion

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
			this.labelFreq1 = new System.Windows.Forms.Label();
			this.labelFreq2 = new System.Windows.Forms.Label();
			this.labelFreq3 = new System.Windows.Forms.Label();
			this.labelFreq4 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.reflexResultsSummaryRow4 = new ReflexResultsSummaryRow();
			this.reflexResultsSummaryRow3 = new ReflexResultsSummaryRow();
			this.reflexResultsSummaryRow2 = new ReflexResultsSummaryRow();
			this.reflexResultsSummaryRow1 = new ReflexResultsSummaryRow();
			this.SuspendLayout();
			// 
			// labelFreq1
			// 
			this.labelFreq1.AutoSize = true;
			this.labelFreq1.Location = new System.Drawing.Point(45, 100);
			this.labelFreq1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelFreq1.Name = "labelFreq1";
			this.labelFreq1.Size = new System.Drawing.Size(12, 13);
			this.labelFreq1.TabIndex = 1;
			this.labelFreq1.Text = "x";
			this.labelFreq1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelFreq2
			// 
			this.labelFreq2.AutoSize = true;
			this.labelFreq2.Location = new System.Drawing.Point(91, 100);
			this.labelFreq2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelFreq2.Name = "labelFreq2";
			this.labelFreq2.Size = new System.Drawing.Size(12, 13);
			this.labelFreq2.TabIndex = 1;
			this.labelFreq2.Text = "x";
			this.labelFreq2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelFreq3
			// 
			this.labelFreq3.AutoSize = true;
			this.labelFreq3.Location = new System.Drawing.Point(135, 100);
			this.labelFreq3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelFreq3.Name = "labelFreq3";
			this.labelFreq3.Size = new System.Drawing.Size(12, 13);
			this.labelFreq3.TabIndex = 1;
			this.labelFreq3.Text = "x";
			this.labelFreq3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelFreq4
			// 
			this.labelFreq4.AutoSize = true;
			this.labelFreq4.Location = new System.Drawing.Point(180, 100);
			this.labelFreq4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelFreq4.Name = "labelFreq4";
			this.labelFreq4.Size = new System.Drawing.Size(12, 13);
			this.labelFreq4.TabIndex = 1;
			this.labelFreq4.Text = "x";
			this.labelFreq4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(76, 1);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Reflex (Hz/dB)";
			// 
			// reflexResultsSummaryRow4
			// 
			this.reflexResultsSummaryRow4.Location = new System.Drawing.Point(0, 22);
			this.reflexResultsSummaryRow4.Margin = new System.Windows.Forms.Padding(5);
			this.reflexResultsSummaryRow4.Name = "reflexResultsSummaryRow4";
			this.reflexResultsSummaryRow4.Reading = null;
			this.reflexResultsSummaryRow4.Size = new System.Drawing.Size(218, 20);
			this.reflexResultsSummaryRow4.TabIndex = 0;
			this.reflexResultsSummaryRow4.Type = ReflexType.Threshold;
			// 
			// reflexResultsSummaryRow3
			// 
			this.reflexResultsSummaryRow3.Location = new System.Drawing.Point(0, 42);
			this.reflexResultsSummaryRow3.Margin = new System.Windows.Forms.Padding(5);
			this.reflexResultsSummaryRow3.Name = "reflexResultsSummaryRow3";
			this.reflexResultsSummaryRow3.Reading = null;
			this.reflexResultsSummaryRow3.Size = new System.Drawing.Size(218, 20);
			this.reflexResultsSummaryRow3.TabIndex = 0;
			this.reflexResultsSummaryRow3.Type = ReflexType.Threshold;
			// 
			// reflexResultsSummaryRow2
			// 
			this.reflexResultsSummaryRow2.Location = new System.Drawing.Point(0, 62);
			this.reflexResultsSummaryRow2.Margin = new System.Windows.Forms.Padding(5);
			this.reflexResultsSummaryRow2.Name = "reflexResultsSummaryRow2";
			this.reflexResultsSummaryRow2.Reading = null;
			this.reflexResultsSummaryRow2.Size = new System.Drawing.Size(218, 20);
			this.reflexResultsSummaryRow2.TabIndex = 0;
			this.reflexResultsSummaryRow2.Type = ReflexType.Threshold;
			// 
			// reflexResultsSummaryRow1
			// 
			this.reflexResultsSummaryRow1.Location = new System.Drawing.Point(0, 82);
			this.reflexResultsSummaryRow1.Margin = new System.Windows.Forms.Padding(5);
			this.reflexResultsSummaryRow1.Name = "reflexResultsSummaryRow1";
			this.reflexResultsSummaryRow1.Reading = null;
			this.reflexResultsSummaryRow1.Size = new System.Drawing.Size(218, 20);
			this.reflexResultsSummaryRow1.TabIndex = 0;
			this.reflexResultsSummaryRow1.Type = ReflexType.Threshold;
			// 
			// ReflexResultSummary
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelFreq4);
			this.Controls.Add(this.labelFreq3);
			this.Controls.Add(this.labelFreq2);
			this.Controls.Add(this.labelFreq1);
			this.Controls.Add(this.reflexResultsSummaryRow4);
			this.Controls.Add(this.reflexResultsSummaryRow3);
			this.Controls.Add(this.reflexResultsSummaryRow2);
			this.Controls.Add(this.reflexResultsSummaryRow1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "ReflexResultSummary";
			this.Size = new System.Drawing.Size(218, 119);
			this.Load += new System.EventHandler(this.ReflexResultSummary_Load);
			this.Resize += new System.EventHandler(this.ReflexResultSummary_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
