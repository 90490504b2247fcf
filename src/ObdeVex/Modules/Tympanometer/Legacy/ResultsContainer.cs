/*
 * Shows one ear's tympanometry test in two stacked panels, a result panel over a reflex result
 * panel, both on screen and in PdfSharp output. Setting Session hands the ear side and the
 * session's TympTest to both panels. Draw then lays the same panels out inside a page rectangle
 * under an ear caption. Reflex type changes reach the reflex panel through the Type setter and
 * through the result panel's TypeChanged event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PdfSharp.Drawing;
using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
    public class ResultsContainer : UserControl
    {
        private System.ComponentModel.Container components;
        private ResultPanel resultPanel1;
        private ReflexResultPanel reflexResultPanel1;

        public ResultsContainer()
        {
            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.reflexResultPanel1 = new ReflexResultPanel();
            this.resultPanel1 = new ResultPanel();
            this.SuspendLayout();
            //
            // reflexResultPanel1
            //
            this.reflexResultPanel1.IsLeft = false;
            this.reflexResultPanel1.Location = new System.Drawing.Point(0, 291);
            this.reflexResultPanel1.MinimumSize = new System.Drawing.Size(225, 280);
            this.reflexResultPanel1.Name = "reflexResultPanel1";
            this.reflexResultPanel1.Reading = null;
            this.reflexResultPanel1.Size = new System.Drawing.Size(503, 344);
            this.reflexResultPanel1.TabIndex = 2;
            this.reflexResultPanel1.Type = ReflexType.Ipsilateral;
            //
            // resultPanel1
            //
            this.resultPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.resultPanel1.IsLeft = false;
            this.resultPanel1.Location = new System.Drawing.Point(0, 0);
            this.resultPanel1.Name = "resultPanel1";
            this.resultPanel1.Size = new System.Drawing.Size(503, 235);
            this.resultPanel1.TabIndex = 1;
            this.resultPanel1.Test = null;
            this.resultPanel1.Type = ReflexType.Ipsilateral;
            this.resultPanel1.TypeChanged += new System.EventHandler(resultPanel1_TypeChanged);
            this.resultPanel1.Load += new System.EventHandler(this.resultPanel1_Load);
            //
            // ResultsContainer
            //
            this.Controls.Add(this.reflexResultPanel1);
            this.Controls.Add(this.resultPanel1);
            this.Name = "ResultsContainer";
            this.Size = new System.Drawing.Size(503, 635);
            this.Resize += new System.EventHandler(this.ResultsContainer_Resize);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Draws nothing without a session and test. The caption row is one font height tall, and
        /// the space below it goes to the panels: for example, rect.Height 200 and f.Height 10 give
        /// two panels 95 high, the result panel at Y+10 and the reflex panel at Y+105.
        /// </summary>
        public void Draw(RectangleF rect, double baseDimension, XGraphics g, bool stretchIfThereAreNoReflexes)
        {
            if (session == null || session.TympTest == null) {
                return;
            }

            XFont f = new XFont("Arial", 8, XFontStyle.Regular);

            float x = rect.Left;
            float y = rect.Top;

            XStringFormat format = new XStringFormat();
            format.Alignment = XStringAlignment.Center;
            g.DrawString(Session.IsLeftEar ? "Left Ear" : "Right Ear", f,
                     XBrushes.Black, x + rect.Width / 2,
                     y, format);

            if (session.TympTest.HasReflexes || !stretchIfThereAreNoReflexes) {
                // divide Result and Reflexes panels proportionally
                var reflexHeight = (rect.Height - f.Height) / 2;
                var r1 = new XRect(rect.X, rect.Y + f.Height, rect.Width, reflexHeight);
                var r2 = new XRect(rect.X, rect.Y + reflexHeight + f.Height, rect.Width, reflexHeight);
                
                resultPanel1.Draw(r1, baseDimension, g);
                reflexResultPanel1.Draw(r2, baseDimension, true, g);
            } else {
                // Without reflexes and with stretching on, the result panel takes the whole
                // remaining height, 190 in the example above.
                var resultHeight = rect.Height - f.Height;
                var r1 = new XRect(rect.X, rect.Y  + f.Height, rect.Width, resultHeight);
                resultPanel1.Draw(r1, baseDimension, g);
            }

        }


        public ImpedanceSession Session {
            get {
                return session;
            }

            // The side is set on both panels before the test is handed over; a null session clears
            // both panels through DisplayItem(null).
            set {
                session = value;
                EnableItems(session != null);
                if (session == null) {
                    DisplayItem(null);
                } else {
                    resultPanel1.IsLeft = Session.IsLeftEar;
                    reflexResultPanel1.IsLeft = Session.IsLeftEar;
                    DisplayItem(session.TympTest);
                }
            }
        }

        protected ImpedanceSession session = null;

        protected void EnableItems(bool enable)
        {
        }

        protected void DisplayItem(TympTest test)
        {
            resultPanel1.Test = test;
            reflexResultPanel1.Reading = test;
        }

        /// <summary>
        /// Splits the control into equal halves at full width, replacing the designer's heights and
        /// positions whenever the control resizes.
        /// </summary>
        private void ResultsContainer_Resize(object sender, EventArgs e)
        {
            int halfHeight = this.Height / 2;
            resultPanel1.Height = halfHeight;
            reflexResultPanel1.Height = halfHeight;
            reflexResultPanel1.Top = halfHeight;

            resultPanel1.Width = this.Width;
            reflexResultPanel1.Width = this.Width;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void resultPanel1_TypeChanged(object sender, EventArgs e)
        {
            reflexResultPanel1.Type = resultPanel1.Type;
        }

        /// <summary>
        /// Reads from the reflex panel but writes to both, so the two panels stay on the same
        /// reflex type.
        /// </summary>
        public ReflexType Type {
            get {
                return reflexResultPanel1.Type;
            }
            set {
                reflexResultPanel1.Type = value;
                resultPanel1.Type = value;
            }
        }

        /// <summary>
        /// Baseline mode only affects the result panel; the reflex panel is not told.
        /// </summary>
        public FullBaselineMode BaselineMode {
            get {
                return resultPanel1.BaselineMode;
            }

            set {
                resultPanel1.BaselineMode = value;
            }

        }

        private void resultPanel1_Load(object sender, EventArgs e)
        {

        }
    }
}
