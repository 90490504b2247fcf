namespace ObdeVex.Modules.Tympanometer.Legacy
{
    partial class ReflexResultForFrequencyRow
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
            this.labelDb = new System.Windows.Forms.Label();
            this.labelValue = new System.Windows.Forms.Label();
            this.checkControl = new ObdeVex.Modules.Tympanometer.Legacy.CheckControl();
            this.SuspendLayout();
            // 
            // labelDb
            // 
            this.labelDb.AutoSize = true;
            this.labelDb.Location = new System.Drawing.Point(4, 1);
            this.labelDb.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDb.Name = "labelDb";
            this.labelDb.Size = new System.Drawing.Size(24, 17);
            this.labelDb.TabIndex = 0;
            this.labelDb.Text = "55";
            // 
            // labelValue
            // 
            this.labelValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelValue.Location = new System.Drawing.Point(67, 1);
            this.labelValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(124, 20);
            this.labelValue.TabIndex = 8;
            // 
            // checkControl
            // 
            this.checkControl.Checked = true;
            this.checkControl.Location = new System.Drawing.Point(37, 0);
            this.checkControl.Margin = new System.Windows.Forms.Padding(5);
            this.checkControl.Name = "checkControl";
            this.checkControl.Size = new System.Drawing.Size(21, 20);
            this.checkControl.TabIndex = 1;
            this.checkControl.Value = ObdeVex.Modules.Tympanometer.Legacy.ValueEnum.Yes;
            this.checkControl.CheckChanged += new ObdeVex.Modules.Tympanometer.Legacy.CheckChangedDelegate(this.checkControl_CheckChanged);
            // 
            // ReflexResultForFrequencyRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.checkControl);
            this.Controls.Add(this.labelDb);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ReflexResultForFrequencyRow";
            this.Size = new System.Drawing.Size(195, 23);
            this.Resize += new System.EventHandler(this.ReflexResultForFrequencyRow_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelDb;
        private CheckControl checkControl;
        private System.Windows.Forms.Label labelValue;
    }
}
