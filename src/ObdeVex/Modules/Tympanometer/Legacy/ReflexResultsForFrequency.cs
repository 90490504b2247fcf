/*
 * Shows up to four reflex rows for one frequency of a reading, with one row for each reflex level
 * the reading reports for the chosen type. Setting Frequency, Reading or Type rebuilds the rows.
 * Setting dB only chooses which level is bolded, and that takes effect at the next rebuild.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
    public partial class ReflexResultsForFrequency : UserControl
    {
        private TympTest m_reading;
        private short m_frequency, m_db;
        private ReflexType m_viewType;

        public ReflexResultsForFrequency()
        {
            InitializeComponent();
        }

        public short Frequency
        {
            get { return m_frequency; }
            set { m_frequency = value; RefreshDisplay(); }
        }

        public short dB
        {
            get { return m_db; }
            set { m_db = value; }
        }

        public TympTest Reading
        {
            get { return m_reading; }
            set { m_reading = value; RefreshDisplay(); }
        }

        public ReflexType Type
        {
            get { return m_viewType; }
            set { m_viewType = value; RefreshDisplay(); }
        }

        /// <summary>
        /// Rows fill from row1 upward, and row1 sits lowest in the layout, so the first level
        /// appears at the bottom. With three levels, rows 1 to 3 get tests and row4 is cleared and
        /// unbolded. Levels past the fourth are not shown.
        /// </summary>
        private void RefreshDisplay()
        {
            ReflexResultForFrequencyRow[] rows = new ReflexResultForFrequencyRow[] { reflexResultForFrequencyRow1, reflexResultForFrequencyRow2, reflexResultForFrequencyRow3, reflexResultForFrequencyRow4 };
            if (m_reading == null)
            {
                // A null reading only clears each row's test, and Bold keeps its last setting.
                foreach (ReflexResultForFrequencyRow row in rows)
                    row.Reflex = null;
                return;
            }
            ArrayList reflexLevelsUsed = m_reading.ReflexLevelsUsed(m_viewType);
            int i;
            for (i = 0; i < 4 && i < reflexLevelsUsed.Count; i++)
            {
                // Each list element must be a boxed short, because unboxing to short fails for any
                // other type.
                ReflexTest reflex = m_reading.GetReflexTest(m_frequency, (short)reflexLevelsUsed[i], m_viewType);
                rows[i].Reflex = reflex;
                rows[i].Bold = ((short)reflexLevelsUsed[i] == m_db);
            }
            for (; i < 4; i++)
            {
                rows[i].Reflex = null;
                rows[i].Bold = false;
            }
        }

        private void ReflexResultsForFrequency_Resize(object sender, EventArgs e)
        {
            ReflexResultForFrequencyRow[] rows = new ReflexResultForFrequencyRow[] { reflexResultForFrequencyRow1, reflexResultForFrequencyRow2, reflexResultForFrequencyRow3, reflexResultForFrequencyRow4 };
            foreach (ReflexResultForFrequencyRow row in rows)
            {
                // Each row's own Resize handler then stretches its value label to match.
                row.Width = this.Width;
            }
        }
    }
}
