namespace ObdeVex.Modules.Tympanometer.Legacy
{
    partial class ReflexResultsForFrequency
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.reflexResultForFrequencyRow4 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultForFrequencyRow();
            this.reflexResultForFrequencyRow3 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultForFrequencyRow();
            this.reflexResultForFrequencyRow2 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultForFrequencyRow();
            this.reflexResultForFrequencyRow1 = new ObdeVex.Modules.Tympanometer.Legacy.ReflexResultForFrequencyRow();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "dB";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(64, 4);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Max comp.";
            // 
            // reflexResultForFrequencyRow4
            // 
            this.reflexResultForFrequencyRow4.Bold = false;
            this.reflexResultForFrequencyRow4.Location = new System.Drawing.Point(0, 23);
            this.reflexResultForFrequencyRow4.Margin = new System.Windows.Forms.Padding(5);
            this.reflexResultForFrequencyRow4.Name = "reflexResultForFrequencyRow4";
            this.reflexResultForFrequencyRow4.Reflex = null;
            this.reflexResultForFrequencyRow4.Size = new System.Drawing.Size(292, 18);
            this.reflexResultForFrequencyRow4.TabIndex = 3;
            // 
            // reflexResultForFrequencyRow3
            // 
            this.reflexResultForFrequencyRow3.Bold = false;
            this.reflexResultForFrequencyRow3.Location = new System.Drawing.Point(0, 45);
            this.reflexResultForFrequencyRow3.Margin = new System.Windows.Forms.Padding(5);
            this.reflexResultForFrequencyRow3.Name = "reflexResultForFrequencyRow3";
            this.reflexResultForFrequencyRow3.Reflex = null;
            this.reflexResultForFrequencyRow3.Size = new System.Drawing.Size(292, 18);
            this.reflexResultForFrequencyRow3.TabIndex = 2;
            // 
            // reflexResultForFrequencyRow2
            // 
            this.reflexResultForFrequencyRow2.Bold = false;
            this.reflexResultForFrequencyRow2.Location = new System.Drawing.Point(0, 67);
            this.reflexResultForFrequencyRow2.Margin = new System.Windows.Forms.Padding(5);
            this.reflexResultForFrequencyRow2.Name = "reflexResultForFrequencyRow2";
            this.reflexResultForFrequencyRow2.Reflex = null;
            this.reflexResultForFrequencyRow2.Size = new System.Drawing.Size(292, 18);
            this.reflexResultForFrequencyRow2.TabIndex = 1;
            // 
            // reflexResultForFrequencyRow1
            // 
            this.reflexResultForFrequencyRow1.Bold = false;
            this.reflexResultForFrequencyRow1.Location = new System.Drawing.Point(0, 89);
            this.reflexResultForFrequencyRow1.Margin = new System.Windows.Forms.Padding(5);
            this.reflexResultForFrequencyRow1.Name = "reflexResultForFrequencyRow1";
            this.reflexResultForFrequencyRow1.Reflex = null;
            this.reflexResultForFrequencyRow1.Size = new System.Drawing.Size(292, 18);
            this.reflexResultForFrequencyRow1.TabIndex = 0;
            // 
            // ReflexResultsForFrequency
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.reflexResultForFrequencyRow4);
            this.Controls.Add(this.reflexResultForFrequencyRow3);
            this.Controls.Add(this.reflexResultForFrequencyRow2);
            this.Controls.Add(this.reflexResultForFrequencyRow1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ReflexResultsForFrequency";
            this.Size = new System.Drawing.Size(296, 114);
            this.Resize += new System.EventHandler(this.ReflexResultsForFrequency_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ReflexResultForFrequencyRow reflexResultForFrequencyRow1;
        private ReflexResultForFrequencyRow reflexResultForFrequencyRow2;
        private ReflexResultForFrequencyRow reflexResultForFrequencyRow3;
        private ReflexResultForFrequencyRow reflexResultForFrequencyRow4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
