namespace ObdeVex.Tests.Audiometer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Printing;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using ObdeVex.Common.Tools;
    using ObdeVex.Domain;
    using ObdeVex.Modules.Audiometer.Tests.Audiometer;
    using ObdeVex.Modules.Audiometer.Views;

    using MahApps.Metro.Controls;

    using MenuItem = System.Windows.Controls.MenuItem;
    using MessageBox = System.Windows.MessageBox;
    using Size = System.Windows.Size;

    /// <summary>
    /// Interaction logic for AudiometerTestUI.xaml
    /// </summary>
    public partial class AudiometerTestUI : MetroWindow, IDisposable, INotifyPropertyChanged
    {
        #region Fields

        private readonly DispatcherTimer dispatcherTimer;

        private bool _showDetail;

        /// <summary>
        /// Backing field for the device
        /// </summary>
        private PC850Controller _testManager;

        /// <summary>
        /// Whether the computer should continually beep at the subject
        /// </summary>
        private bool beeping;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AudiometerTestUI"/> class.
        /// </summary>
        public AudiometerTestUI()
        {
            // DataContext is set before InitializeComponent so the ClearCommands and ShowDetail
            // bindings resolve against this window as soon as the XAML loads.
            this.DataContext = this;
            this.InitializeComponent();

            // Start a dispatcher timer
            this.dispatcherTimer = new DispatcherTimer();
            this.dispatcherTimer.Tick += this.dispatcherTimer_Tick;
            // The device is polled every 20 ms through GetEStatus. Ticks before TestManager is
            // assigned do nothing.
            this.dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
            this.dispatcherTimer.Start();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IList<ICommand> ClearCommands
        {
            get
            {
                // A new list is built on every read. Each item is bound as its MenuItem's Command,
                // and its ToString supplies the menu text.
                return new List<ICommand>()
                           {
                               new ClearCommand(this, Ear.Both, "Clear All"),
                               new ClearCommand(this, Ear.Left, "Clear Left"),
                               new ClearCommand(this, Ear.Right, "Clear Right"),
                           };
            }
        }

        /// <summary>
        /// A menu entry for one ear or both, showing its title as menu text. CanExecute always
        /// returns true, so every entry is always enabled.
        /// </summary>
        public class ClearCommand : ICommand
        {
            protected Ear ears;

            protected AudiometerTestUI outer;

            protected string title;

            public ClearCommand(AudiometerTestUI outer, Ear ears, string title)
            {
                this.ears = ears;
                this.title = title;
                this.outer = outer;
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public override string ToString()
            {
                return this.title;
            }

            public void Execute(object parameter)
            {
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Write-only. Column 1 is the 10-pixel gap, so the audiograms swap between columns 0 and
        /// 2.
        /// </summary>
        public bool LeftEarOnLeft
        {
            set
            {
                if (value)
                {
                    Grid.SetColumn(this.audiogramLeft, 0);
                    Grid.SetColumn(this.audiogramRight, 2);
                }
                else
                {
                    Grid.SetColumn(this.audiogramLeft, 2);
                    Grid.SetColumn(this.audiogramRight, 0);
                }
            }
        }

        public Patient Patient { get; set; }

        public bool ShowDetail
        {
            get
            {
                return this._showDetail;
            }
            set
            {
                this._showDetail = value;
                this.OnPropertyChanged("ShowDetail");
            }
        }

        public PC850Controller TestManager
        {
            get
            {
                return this._testManager;
            }
            set
            {
                // Reassigning the same controller returns early so its events are not subscribed
                // twice. Any other value must be non-null, since its events are subscribed below.
                if (Equals(this._testManager, value))
                {
                    return;
                }

                this._testManager = value;
                this._testManager.PropertyChanged += this._testManager_PropertyChanged;
                this._testManager.AbortRetryIgnore += this.TestManagerOnAbortRetryIgnore;
                this._testManager.TestHasCompleted += this._testManager_TestHasCompleted;
                this._testManager.OnError += _testManager_OnError;
                this._testManager.OnTestStarted += this._testManager_OnTestStarted;
                this._testManager.OnTestFinished += this._testManager_OnTestFinished;

                // The calibration date is formatted with the current culture's short date pattern.
                lblData.Content = $"Connected to {_testManager.pc850.SerialNumber}, Cal date {_testManager.pc850.CalibrationDate.ToShortDateString()}";
                // While a test runs, the audiograms cannot take focus, so focus cannot move
                // between them. OnTestStarted and OnTestFinished keep this in step afterwards.
                this.audiogramLeft.AudiogramControl.Focusable = !TestManager.IsRunningATest;
                this.audiogramRight.AudiogramControl.Focusable = !TestManager.IsRunningATest;
                this.Refresh();
            }
        }

        public TestRequest TestRequest { get; set; }

        #endregion

        #region Public Methods and Operators

        public void Dispose()
        {
            // Stops polling. A running DispatcherTimer is held by the dispatcher and would keep
            // ticking after the window closes.
            this.dispatcherTimer.Stop();
        }

        public FrameworkElement MakeXpsCanvas()
        {
            // A fixed 800 x 1000 device-independent page. The view is measured and arranged by
            // hand because it is never placed in a window.
            Size sz = new Size(800, 1000);

            var toneprint = new AudiogramPrintView();
            toneprint.Width = sz.Width;
            toneprint.Height = sz.Height;

            toneprint.Measure(sz);
            toneprint.Arrange(new System.Windows.Rect(new System.Windows.Point(0, 0), sz));

            return toneprint;
        }

        public void Refresh()
        {
            // The label reads as the frequency text, then the level, for example "<frequency>,
            // 40dBHL" when Level is 40.
            string freq = ObdeVex.Common.Tools.Utils.FrequencyString(this.TestManager.Frequency);
            freq += ", " + this.TestManager.Level.ToString() + "dBHL";
            this.lblCurrent.Content = freq;
            // Pause is offered only for tests derived from ComputerTestBase.
            this.btnPause.IsEnabled = this.TestManager.CurrentlyRunningTest is ComputerTestBase;
            this.btnDetail.IsEnabled = this.TestManager.HaveTestDetail;
            // Forcing ShowDetail to false unchecks the Detail toggle through its binding when no
            // detail is available.
            if (!this.btnDetail.IsEnabled)
            {
                this.ShowDetail = false;
            }

            // Restart is available only between tests.
            this.btnRestartTest.IsEnabled = !TestManager.IsRunningATest;

            RefreshStatus();
        }

        public void SaveCurrentDocument()
        {
        }

        #endregion

        #region Methods

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot make it null.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// The test manager on error.
        /// </summary>
        /// <param name="testManager">
        /// The test manager.
        /// </param>
        private void _testManager_OnError(PC850Controller testManager)
        {
            MessageBox.Show("Error communicating with test device. Please check your USB connection.");
            // Setting DialogResult only works when this window was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException. It also marks the close as
            // deliberate for size_Closing.
            this.DialogResult = false;
            this.dispatcherTimer.Stop();
            this.Close();
        }

        /// <summary>
        /// The _test manager_ on test finished.
        /// </summary>
        /// <param name="testManager">
        /// The test manager.
        /// </param>
        /// <param name="test">
        /// The test.
        /// </param>
        private void _testManager_OnTestFinished(PC850Controller testManager, ATest test)
        {
            // Once a test finishes, either audiogram can take focus again, which lets staff pick
            // an ear.
            this.audiogramLeft.AudiogramControl.Focusable = true;
            this.audiogramRight.AudiogramControl.Focusable = true;
            this.Refresh();
        }

        /// <summary>
        /// The _test manager_ on test started.
        /// </summary>
        /// <param name="testManager">
        /// The test manager.
        /// </param>
        /// <param name="test">
        /// The test.
        /// </param>
        private void _testManager_OnTestStarted(PC850Controller testManager, ATest test)
        {
            this.audiogramLeft.AudiogramControl.Focusable = false;
            this.audiogramRight.AudiogramControl.Focusable = false;
            this.Refresh();
        }

        /// <summary>
        /// The _test manager_ property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void _testManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are compared as plain strings and must match exactly what the
            // controller raises.
            if (e.PropertyName == "Present")
            {
                BitmapImage image = new BitmapImage();
                // UriSource may only be set between BeginInit and EndInit; the image loads at
                // EndInit.
                image.BeginInit();
                if (this.TestManager.Present)
                {
                    image.UriSource = new Uri("pack://application:,,,/ObdeVex;component/src/ObdeVex/Modules/Audiometer/Resources/present_on.bmp");
                }
                else
                {
                    image.UriSource = new Uri("pack://application:,,,/ObdeVex;component/src/ObdeVex/Modules/Audiometer/Resources/present_off.bmp");
                }

                image.EndInit();

                this.imgPresent.Source = image;
            }

            if (e.PropertyName == "Response")
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                if (this.TestManager.Response)
                {
                    image.UriSource = new Uri("pack://application:,,,/ObdeVex;component/src/ObdeVex/Modules/Audiometer/Resources/response_on.bmp");
                }
                else
                {
                    image.UriSource = new Uri("pack://application:,,,/ObdeVex;component/src/ObdeVex/Modules/Audiometer/Resources/response_off.bmp");
                }

                image.EndInit();

                this.imgResponse.Source = image;
            }

            // Only these three properties affect the current-tone label and button states. Other
            // changes do not trigger a Refresh.
            if (e.PropertyName == "Level" || e.PropertyName == "Frequency" || e.PropertyName == "CurrentlyRunningTest")
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// The _test manager_ test has completed.
        /// </summary>
        /// <param name="testManager">
        /// The test manager.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        private void _testManager_TestHasCompleted(PC850Controller testManager, TestCompletionStatus status)
        {
            this.btnPause.IsEnabled = false;
            // One beep always sounds at completion; repeated beeping is extra, on top of this one.
            System.Media.SystemSounds.Beep.Play();
            // TestRequest must be set before a test completes, because its Beep flag decides
            // whether repeated beeping starts.
            this.beeping = TestRequest.Beep;
            if (this.beeping)
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += this.bw_DoWork;
                bw.RunWorkerAsync();
            }

            this.RefreshStatus();

            var complete = new TestCompleteDialog();
            if (status == TestCompletionStatus.CompletedWithErrors)
            {
                complete.Errors = true;
            }

            complete.Owner = this;
            if (complete.ShowDialog().Value)
            {
                // Accepting the completion dialog closes this window as a saved result. Declining
                // leaves it open for more work.
                this.DialogResult = true;
                this.dispatcherTimer.Stop();
                this.Close();
            }

            // This is cleared once the completion dialog closes, whichever button was used. The
            // worker loop then stops within one 2500 ms sleep.
            this.beeping = false;
        }

        /// <summary>
        /// The audiogram next freq.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        private void audiogram_NextFreq(UserControl sender)
        {
            this.TestManager.NextFreq();
        }

        /// <summary>
        /// The audiogram prev freq.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        private void audiogram_PrevFreq(UserControl sender)
        {
            this.TestManager.PrevFreq();
        }

        /// <summary>
        /// The audiogram_ volume down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        private void audiogram_VolumeDown(UserControl sender)
        {
            this.TestManager.VolumeDown();
        }

        /// <summary>
        /// The audiogram_ volume up.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        private void audiogram_VolumeUp(UserControl sender)
        {
            this.TestManager.VolumeUp();
        }

        /// <summary>
        /// The audiogram left_ got focus.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void audiogramLeft_GotFocus(object sender, RoutedEventArgs e)
        {
            this.TestManager.Ear = Ear.Left;
        }

        /// <summary>
        /// The audiogram left_ loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void audiogramLeft_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The audiogram right_ got focus.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void audiogramRight_GotFocus(object sender, RoutedEventArgs e)
        {
            this.TestManager.Ear = Ear.Right;
        }

        /// <summary>
        /// The audiometer test UI_ on preview key down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void AudiometerTestUI_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels, so L and R move focus before any child control sees the key.
            if (e.Key == Key.L)
            {
                Keyboard.Focus(this.audiogramLeft.AudiogramControl);
            }

            if (e.Key == Key.R)
            {
                Keyboard.Focus(this.audiogramRight.AudiogramControl);
            }
        }

        /// <summary>
        /// The btn cancel_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.dispatcherTimer.Stop();
            this.Close();
        }

        /// <summary>
        /// The btn detail_ on click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BtnDetail_OnClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The btn ok_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.dispatcherTimer.Stop();
            this.Close();
        }

        /// <summary>
        /// The btn pause_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            this.PauseTest();
        }

        /// <summary>
        /// The btn print_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BtnPrint_OnClick(object sender, RoutedEventArgs e)
        {
            var printDialog = new PrintDialog();

            printDialog.PageRangeSelection = PageRangeSelection.AllPages;
            printDialog.UserPageRangeEnabled = true;

            bool? doprint = printDialog.ShowDialog();
            if (doprint == true)
            {
                var invoice = new FixedDocument();
                var pageContent = new PageContent();
                var page = new FixedPage();
                ((IAddChild)pageContent).AddChild(page);
                invoice.Pages.Add(pageContent);

                var maincanv = new Canvas();
                var capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                double scale = Math.Min(
                    capabilities.PageImageableArea.ExtentWidth / this.ActualWidth,
                    capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);

                var size = new Size(
                    capabilities.PageImageableArea.ExtentWidth,
                    capabilities.PageImageableArea.ExtentHeight);

                maincanv.Width = size.Width;
                maincanv.Height = size.Height;

                var can1 = new Canvas();
                var can2 = new Canvas();
                // Each half is square: its height equals half the page width. For example, a
                // 700-wide imageable area gives two 350 x 350 canvases at left 0 and 350.
                can1.Width = size.Width / 2;
                can2.Width = size.Width / 2;
                can1.Height = size.Width / 2;
                can2.Height = size.Width / 2;

                maincanv.Children.Add(can1);
                maincanv.Children.Add(can2);
                Canvas.SetLeft(can2, size.Width / 2);

                // The left ear is always printed on the left half, whatever LeftEarOnLeft is set
                // to.
                this.audiogramLeft.Print(can1);
                this.audiogramRight.Print(can2);

                maincanv.Measure(size);
                // Arranging at the imageable origin keeps the content inside the printer's
                // non-printable margins.
                maincanv.Arrange(new System.Windows.Rect(new System.Windows.Point(capabilities.PageImageableArea.OriginWidth, capabilities.PageImageableArea.OriginHeight), size));

                // The canvas is never shown on screen, so layout is forced here before PrintVisual
                // renders it.
                maincanv.UpdateLayout();

                printDialog.PrintVisual(maincanv, "The document");
            }
        }


        /// <summary>
        /// The btn print PDF_ on click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BtnPrintPDF_OnClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The btn restart test_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void btnRestartTest_Click(object sender, RoutedEventArgs e)
        {
            this.TestManager.RestartTest();
        }

        /// <summary>
        /// The button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The button_ click_1.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.SaveCurrentDocument();
        }

        /// <summary>
        /// The button_ click_2.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The button_ click_3.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // TestRequest must be a ComputerTestRequest here, or the cast throws
            // InvalidCastException.
            this.TestManager.StartComputerTest((ComputerTestRequest)this.TestRequest);
        }

        /// <summary>
        /// The bw_ do work.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a worker thread and only reads the flag, which the UI thread sets.
            // Beeps repeat every 2.5 s until the flag is cleared.
            while (this.beeping)
            {
                System.Media.SystemSounds.Beep.Play();
                Thread.Sleep(2500);
            }
        }

        /// <summary>
        /// The canvas_ size changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double footerLeft = this.footerCanvas.ActualWidth / 2;
        }

        /// <summary>
        /// The dispatcher timer_ tick.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (this.TestManager != null)
            {
                this.TestManager.GetEStatus();
            }
        }

        /// <summary>
        /// The framework element_ on size changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Centres the tone display in the header. For example, a 1000-wide header and a
            // 300-wide display give left 350, and the right-hand buttons then start at 650.
            Canvas.SetLeft(this.controlCanvas, (this.parentCanvas.ActualWidth - this.controlCanvas.ActualWidth) / 2);
            Canvas.SetLeft(this.buttonsCanvasR, this.controlCanvas.ActualWidth + Canvas.GetLeft(this.controlCanvas));
        }

        /// <summary>
        /// The image_ mouse enter.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering over the present image plays the tone and leaving it stops the tone. The
            // image swap follows through the Present property change.
            this.TestManager.Present = true;
        }

        /// <summary>
        /// The img present_ mouse leave.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void imgPresent_MouseLeave(object sender, MouseEventArgs e)
        {
            this.TestManager.Present = false;
        }

        /// <summary>
        /// The metro window_ key down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void MetroWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down change the level, Left and Right change the frequency. This handler
            // bubbles, so a child that marks the key handled stops it here.
            if (e.Key == Key.Down)
            {
                this.TestManager.VolumeDown();
            }

            if (e.Key == Key.Up)
            {
                this.TestManager.VolumeUp();
            }

            if (e.Key == Key.Left)
            {
                this.TestManager.PrevFreq();
            }

            if (e.Key == Key.Right)
            {
                this.TestManager.NextFreq();
            }
        }

        private void MetroWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                // The ear follows whichever audiogram holds keyboard focus. If neither does, the
                // current ear is kept before plotting.
                if (this.audiogramLeft.IsKeyboardFocusWithin)
                {
                    this.TestManager.Ear = Ear.Left;
                }

                if (this.audiogramRight.IsKeyboardFocusWithin)
                {
                    this.TestManager.Ear = Ear.Right;
                }


                this.TestManager.Plot();
                this.RefreshStatus();
            }
        }

        /// <summary>
        /// The parent canvas_ on key down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ParentCanvas_OnKeyDown(object sender, KeyEventArgs e)
        {
            // While a test runs, L and R on the header do not move focus.
            if (this.TestManager.IsRunningATest)
            {
                return;
            }

            if (e.Key == Key.L)
            {
                this.audiogramLeft.Focus();
            }

            if (e.Key == Key.R)
            {
                this.audiogramRight.Focus();
            }
        }

        /// <summary>
        /// The pause test.
        /// </summary>
        private void PauseTest()
        {
            // The test is paused before the modal dialog opens, so nothing plays while staff
            // choose.
            this.TestManager.Pause();
            this.RefreshStatus();
            var dlg = new AbortRetryIgnore();
            dlg.Title = "Test Paused";
            dlg.Owner = this;
            dlg.ShowDialog();
            // If the dialog closes with none of the three results, no call is made and the test
            // stays paused.
            if (dlg.Result == ResultEnum.Abort)
            {
                this.TestManager.Abort();
            }
            else if (dlg.Result == ResultEnum.Retry)
            {
                this.TestManager.Retry();
            }
            else if (dlg.Result == ResultEnum.Ignore)
            {
                this.TestManager.Ignore();
            }

            this.RefreshStatus();
        }

        /// <summary>
        /// The refresh status.
        /// </summary>
        private void RefreshStatus()
        {
            lblStatus.Content = this.TestManager.StatusString;
            // The null-conditional operators leave the label empty when no current test is set.
            lblType.Content = this.TestManager?.CurrentTest?.TestType;
        }

        /// <summary>
        /// The size_ closing.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void size_Closing(object sender, CancelEventArgs e)
        {
            // A null DialogResult means the close came from the title bar or Alt+F4. The OK,
            // Cancel, error and test-complete paths all set DialogResult before calling Close, so
            // they skip both the pause check and the save prompt.
            if (this.DialogResult == null)
            {
                // Cancel closing
                if (this.TestManager.IsRunningATest)
                {
                    this.PauseTest();

                    // The close is cancelled whenever a test is running, whatever the pause dialog
                    // returned. The window can only be closed this way once no test is running.
                    e.Cancel = true;
                    return;
                }

                var dlg = new SaveTestDialog();
                // The save dialog's answer becomes this window's DialogResult, which is what the
                // caller of ShowDialog receives.
                this.DialogResult = dlg.ShowDialog();
            }
        }

        /// <summary>
        /// The test manager on abort retry ignore.
        /// </summary>
        /// <param name="testManager">
        /// The test manager.
        /// </param>
        /// <param name="reason">
        /// The reason.
        /// </param>
        private void TestManagerOnAbortRetryIgnore(PC850Controller testManager, string reason)
        {
            // The controller raises this itself. The reason becomes the dialog title, and the
            // answer is sent back to the controller that raised it.
            this.RefreshStatus();
            var dlg = new AbortRetryIgnore();
            dlg.Title = reason;
            dlg.Owner = this;
            dlg.ShowDialog();
            if (dlg.Result == ResultEnum.Abort)
            {
                testManager.Abort();
            }
            else if (dlg.Result == ResultEnum.Retry)
            {
                testManager.Retry();
            }
            else if (dlg.Result == ResultEnum.Ignore)
            {
                testManager.Ignore();
            }

            this.RefreshStatus();
        }

        #endregion
    }
}
