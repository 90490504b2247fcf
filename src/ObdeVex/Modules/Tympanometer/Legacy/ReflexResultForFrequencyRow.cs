/*
 * Each row shows one reflex test: its signal level, its canal volume and a check for its result.
 * The row listens to the test's ReflexResultChanged to redraw the check, and a user toggle writes
 * back to the test's Result. The disableUpdates flag stops a redraw from being written back as a
 * user edit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
    public partial class ReflexResultForFrequencyRow : UserControl
    {
        private ReflexTest reflex;
        private bool disableUpdates;

        public ReflexResultForFrequencyRow()
        {
            InitializeComponent();
        }

        public ReflexTest Reflex
        {
            get
            {
                return reflex;
            }
            // Detaches from the previous test first, so only the current test updates this row. It
            // then clears the labels and sets the check to Disabled, which
            // checkControl_CheckChanged ignores.
            set
            {
                if (reflex != null)
                    reflex.ReflexResultChanged -= reflex_ReflexResultChanged;

                reflex = value;

                labelDb.Text = "";
                labelValue.Text = "";
                checkControl.Value = ValueEnum.Disabled;

                if (reflex == null)
                {
                    return;
                }

                reflex.ReflexResultChanged += reflex_ReflexResultChanged;
                labelDb.Text = reflex.ImpMeasCond.SignalLevel.ToString();
                if (reflex.ImpMeasCond.CanalVol != null)
                {
                    labelValue.Text = reflex.ImpMeasCond.CanalVol.ToString();
                }
                setCheckValue();
            }
        }

        public bool Bold
        {
            get { return labelDb.Font.Bold; }
            set
            {
                if (value)
                    labelDb.Font = new Font(Font, FontStyle.Bold);
                else
                    labelDb.Font = Font;
            }
        }

        /// <summary>
        /// A Result of 0 shows No and any other value shows Yes. Without curve data the disabled
        /// variants are used, which a click cannot toggle. If the test was not performed, the check
        /// keeps its current state. Setting checkControl.Value raises CheckChanged, and the flag
        /// makes that handler return without writing Result.
        /// </summary>
        private void setCheckValue()
        {
            if (disableUpdates)
                return;
            disableUpdates = true;
            if (reflex != null && reflex.ReflexTestWasPerformed)
            {
                bool ok = (reflex.Result != 0);
                if (reflex.ReflexCrv == null || !reflex.ReflexCrv.CurveHasData)
                {
                    checkControl.Value = ok ? ValueEnum.DisabledYes : ValueEnum.DisabledNo;
                }
                else
                {
                    checkControl.Value = ok ? ValueEnum.Yes : ValueEnum.No;
                }
            }
            disableUpdates = false;
        }

        private void reflex_ReflexResultChanged(ReflexTest rt, short result)
        {
            setCheckValue();
        }

        private void checkControl_CheckChanged(CheckControl control, ValueEnum newValue)
        {
            if (reflex == null || (newValue == ValueEnum.Disabled) || disableUpdates)
                return;
            // Yes writes 1, and every other state that gets here writes 0.
            reflex.Result = (short)((newValue == ValueEnum.Yes) ? 1 : 0);
        }

        private void ReflexResultForFrequencyRow_Resize(object sender, EventArgs e)
        {
            // Stretches the value label to the right edge. At width 195 with Left 67, the label
            // becomes 128 wide.
            labelValue.Width = Width - labelValue.Left;
        }
    }
}
