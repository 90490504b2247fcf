/*
 * Asks the user to abort, retry or ignore, and records the choice in Result rather than
 * DialogResult, so callers read Result after the window closes.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// Interaction logic for AbortRetryIgnore.xaml
    /// </summary>
    public partial class AbortRetryIgnore : MetroWindow
    {
        public AbortRetryIgnore()
        {
            InitializeComponent();
        }

        public ResultEnum Result { get; set; }

        /// <summary>
        /// All three buttons share this handler; a sender that matches none leaves Result
        /// unchanged, but the window still closes.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender.Equals(this.btnAbort))
            {
                this.Result = ResultEnum.Abort;
            }
            if (sender.Equals(this.btnRetry))
            {
                this.Result = ResultEnum.Retry;
            }
            if (sender.Equals(this.btnIgnore))
            {
                this.Result = ResultEnum.Ignore;
            }
            this.Close();
        }
    }
}
