/*
 * Shows one of several states as a small image, and a click flips it between Yes and No. Every
 * state change, from code or from a click, goes through the Value setter, which stores the state,
 * swaps the picture and raises CheckChanged. Checked and Enabled read that same state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
    public partial class CheckControl : UserControl
    {
        private ValueEnum value;

        public event CheckChangedDelegate CheckChanged;

        /// <summary>
        /// The setter raises CheckChanged on every assignment, even when the new value equals the
        /// old one.
        /// </summary>
        public ValueEnum Value
        {
            get { return value; }
            set
            {
                this.value = value;
                SetImage();
                CheckChanged?.Invoke(this, this.value);
            }
        }

        public CheckControl()
        {
            InitializeComponent();
            SetImage();
        }

        /// <summary>
        /// Picks an image-list index for the state: Yes uses 0, No 1, DisabledYes 3 and DisabledNo
        /// 4. Dash and any other value, including Disabled, use 5.
        /// </summary>
        private void SetImage()
        {
            if (Value == ValueEnum.Yes)
            {
                pictureBox1.Image = imageList1.Images[0];
            }
            else if (Value == ValueEnum.No)
            {
                pictureBox1.Image = imageList1.Images[1];
            }
            else if (Value == ValueEnum.DisabledYes)
            {
                pictureBox1.Image = imageList1.Images[3];
            }
            else if (Value == ValueEnum.DisabledNo)
            {
                pictureBox1.Image = imageList1.Images[4];
            }
            else if (Value == ValueEnum.Dash)
            {
                pictureBox1.Image = imageList1.Images[5];
            }
            else
            {
                pictureBox1.Image = imageList1.Images[5];
            }

        }

        /// <summary>
        /// Only Yes and No toggle. A click in any other state changes nothing and raises no event.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            if (Value == ValueEnum.Yes)
            {
                Value = ValueEnum.No;
            }
            else if (Value == ValueEnum.No)
            {
                Value = ValueEnum.Yes;
            }
        }

        public bool Checked
        {
            get { return Value == ValueEnum.Yes; }
            set { Value = value ? ValueEnum.Yes : ValueEnum.No; }
        }

        /// <summary>
        /// Hides the base Enabled with a read-only flag that is true only in the two clickable
        /// states.
        /// </summary>
        public new bool Enabled
        {
            get { return Value == ValueEnum.Yes || Value == ValueEnum.No; }
        }
    }
}
