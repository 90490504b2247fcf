/*
 * Shows a window where the user picks an audiometer connection and test settings, and either turns
 * those settings into a TestRequest or loads them back from one. Connecting over USB, or to a
 * networked unit chosen by serial number, builds a PC850 over an IDeviceComm. The connection's
 * device type is stored in Device, which enables the options and the OK button and decides whether
 * the Bekesy test type is offered. Settings live partly in bound properties backed by fields and
 * partly in named controls that are read directly. The Parameters getter gathers that state into a
 * new request, while its setter chooses a test type through the SetupFor methods and then pushes
 * the request's values back into the controls; remembered connections are loaded from application
 * settings at construction and saved when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObdeVex.Modules.Audiometer.Tests.Audiometer;
using ObdeVex.Domain;
using Bralera.Hardware.Audiometer;
using System.ComponentModel;
using System.Collections.ObjectModel;
using ObdeVex.Modules.Audiometer;
using Bralera.DataProvider;
using ObdeVex.Model.Audiometry;
using ObdeVex.Common.Tools.WPF;
using Bralera.Common.Logging;
using BririRio;
using BririRio.UI;
using ObdeVex.Model.Audiometry.Extensions;
using MahApps.Metro.Controls;
using ObdeVex.Modules.Audiometer.Properties;
using ObdeVex.Modules.Common;

namespace ObdeVex.Tests.Audiometer
{
    /// <summary>
    /// Interaction logic for AudiometerTestOptionsDialog.xaml
    /// </summary>
	public partial class AudiometerTestOptionsDialog : MetroWindow, INotifyPropertyChanged
	{
        /// <summary>
        /// Built in the constructor in the same order as _frequencies and _hzSelected, so index i
        /// in all three arrays refers to the same frequency.
        /// </summary>
        private CheckBox[] _checkBoxes;

		/// <summary>
		/// The 11 frequencies in Hz offered as checkboxes. Index 3 is 750 Hz, the box the setup
		/// methods treat specially for the Icon device type.
		/// </summary>
		private uint[] _frequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        private bool[] _hzSelected = new bool[11];
        /// <summary>
        /// Null until a connection succeeds; see the Device property for what depends on it.
        /// </summary>
        private DeviceType? _deviceType = null;

        // Control Variables
		private int _startLevel = 20;
		private bool _startFamiliar  = false;
		private bool _beepFinish     = false;
		/// <summary>
		/// Required matching responses: 2 stands for the 2-of-3 rule and 3 for the 3-of-5 rule, and
		/// Parameters copies it to LevelsToMatch.
		/// </summary>
		private int _valids = 2;
        public TestRequest _parameters;
        bool _isComputerTest = false;
        bool _omitRepeat = false;

        ComboBoxItem _testType;
        ComboBoxItem _testEars;
        ComboBoxItem _singleFrequency;

        public ObservableCollection<string> Connections { get; } = new ObservableCollection<string>();

        /// <summary>
        /// DataContext is set before InitializeComponent so the XAML bindings resolve to this
        /// window. With no device passed in, a USB connection is tried and any failure is ignored,
        /// which leaves Device null so the options and OK stay disabled. With a device, that device
        /// is used and the connection choices are locked. Selecting the remembered default
        /// connection raises comboConnection_SelectionChanged, which reconnects only if the
        /// connection choices are still enabled.
        /// </summary>
        public AudiometerTestOptionsDialog(ConnectionManager cm, Bralera.Hardware.Audiometer.IDeviceComm device)
		{
            DataContext = this;

            ConnectionManager = cm;

            InitializeComponent();

            if (device == null)
            {
                try
                {
                    Connect(cm.USB);
                }
                catch
                {

                }
            }
            else
            {
                Connect(device);
                ConnectionOptions.IsEnabled = false;
            }

            // Must pair with _frequencies index for index, because SingleFrequencyValue and the
            // setup methods rely on that pairing.
            _checkBoxes = new CheckBox[] { f125, f250, f500, f750, f1000, f1500, f2000, f3000, f4000, f6000, f8000 };

            RememberedConnections c = Settings.Default.RememberedConnections;
            if (c != null)
            {
                c.Connections.ForEach((item) => { Connections.Add(item); });
                comboConnection.SelectedItem = c.DefaultConnection;
            }
            else
            {
                // Without saved settings only USB is listed; CheckConnection recognises exactly
                // this text.
                Connections.Add("USB");
                comboConnection.SelectedItem = "USB";
            }

            // Both ears is the starting choice; comboTestType_SelectionChanged moves it to the
            // left ear for a single-frequency test.
            TestEars = eBoth;

        }

      

        #region Bindings
        public bool Hz125
        {
            get { return _hzSelected[0]; }
            set { SetFreq(0, value); OnPropertyChanged("Hz125"); }
        }

        public bool Hz250
        {
            get { return _hzSelected[1]; }
            set { SetFreq(1, value); OnPropertyChanged("Hz250"); }
        }

        public bool Hz500
        {
            get { return _hzSelected[2]; }
            set { SetFreq(2, value); OnPropertyChanged("Hz500"); }
        }

        public bool Hz750
        {
            get { return _hzSelected[3]; }
            set { SetFreq(3, value); OnPropertyChanged("Hz750"); }
        }

        public bool Hz1000
        {
            get { return _hzSelected[4]; }
            set { SetFreq(4, value); OnPropertyChanged("Hz1000"); }
        }

        public bool Hz1500
        {
            get { return _hzSelected[5]; }
            set { SetFreq(5, value); OnPropertyChanged("Hz1500"); }
        }

        public bool Hz2000
        {
            get { return _hzSelected[6]; }
            set { SetFreq(6, value); OnPropertyChanged("Hz2000"); }
        }

        public bool Hz3000
        {
            get { return _hzSelected[7]; }
            set { SetFreq(7, value); OnPropertyChanged("Hz3000"); }
        }

        public bool Hz4000
        {
            get { return _hzSelected[8]; }
            set { SetFreq(8, value); OnPropertyChanged("Hz4000"); }
        }

        public bool Hz6000
        {
            get { return _hzSelected[9]; }
            set { SetFreq(9, value); OnPropertyChanged("Hz6000"); }
        }

        public bool Hz8000
        {
            get { return _hzSelected[10]; }
            set { SetFreq(10, value); OnPropertyChanged("Hz8000"); }
        }

        /// <summary>
        /// Records the flag for index i. In single-frequency computer mode, checking one frequency
        /// unchecks every other checkbox, so at most one stays checked; unchecking a box leaves the
        /// others alone.
        /// </summary>
        private void SetFreq(int i, bool value)
        {
            _hzSelected[i] = value;

            if (value && Object.Equals(comboTestType.SelectedItem, tComputerSingleFrequency))
            {
                for (int j = 0; j < _frequencies.Length; j++)
                {
                    if (j != i)
                    {
                        _checkBoxes[j].IsChecked = false;
                    }
                }
            }
            
        }

		/// <summary>
		/// Test2Of3 and Test3Of5 act as a radio pair over _valids: setting true selects the option,
		/// setting false leaves _valids unchanged, and the notification is raised either way.
		/// </summary>
		public bool Test2Of3
		{
			get { return _valids == 2; }
			set { if (value) _valids = 2; OnPropertyChanged("Test2Of3"); }
		}

		public bool Test3Of5
		{
			get { return _valids == 3; }
			set { if (value) _valids = 3; OnPropertyChanged("Test3Of5"); }
		}

		/// <summary>
		/// Same radio pattern as the match rule, here for the three start levels over _startLevel.
		/// </summary>
		public bool StartLevel20
		{
			get { return _startLevel == 20; }
			set { if (value) _startLevel = 20; OnPropertyChanged("StartLevel20"); }
		}

		public bool StartLevel30
		{
			get { return _startLevel == 30; }
			set { if (value) _startLevel = 30; OnPropertyChanged("StartLevel30"); }
		}

		public bool StartLevel40
		{
			get { return _startLevel == 40; }
			set { if (value) _startLevel = 40; OnPropertyChanged("StartLevel40"); }
		}

		public bool StartFamiliar
		{
			get { return _startFamiliar; }
			set { _startFamiliar = value; OnPropertyChanged("StartFamiliar"); }
		}

		public bool BeepFinish
		{
			get { return _beepFinish; }
			set { _beepFinish = value; OnPropertyChanged("BeepFinish"); }
		}

        public bool IsComputerTest
        {
            get { return _isComputerTest; }
            set { _isComputerTest = value; OnPropertyChanged("IsConputerTest"); }
        }

        public bool OmitRepeat
        {
            get { return _omitRepeat; }
            set { _omitRepeat = value; OnPropertyChanged("OmitRepeat"); }
        }

        public ComboBoxItem TestType
        {
            get { return _testType; }
            set { _testType = value; OnPropertyChanged("TestType"); }
        }

        public ComboBoxItem TestEars
        {
            get { return _testEars; }
            set { _testEars = value; OnPropertyChanged("TestEars"); }
        }

        /// <summary>
        /// Reads the checkboxes rather than _hzSelected and returns the frequency of the first
        /// checked box in list order, or 1000 when none is checked. Setting a value checks only the
        /// matching box, and a value not in _frequencies unchecks every box.
        /// </summary>
        public uint SingleFrequencyValue
        {
            get 
            {
                for (int i = 0; i < _checkBoxes.Length; i++)
                {
                    if (_checkBoxes[i].IsChecked == true)
                    {
                        return _frequencies[i];
                    }
                }
                return 1000;
            }
            set 
            {
                for (int i = 0; i < _checkBoxes.Length; i++)
                {
                    _checkBoxes[i].IsChecked = _frequencies[i] == value;
                }
            }
        }

        public PC850 AudiometerConnection { get; private set; }

        
        #endregion

        
        /// <summary>
        /// Builds a new request on every read; the getter does not read back _parameters.
        /// </summary>
        public TestRequest Parameters
        {
            get
            {
                TestRequest test;

                // Any TestType other than tComputer and tComputerSingleFrequency in this branch
                // produces a Bekesy request.
                if (IsComputerTest)
                {
                    ComputerTestRequestBase c;
                    if (TestType == tComputer)
                    {
                        c = new ComputerTestRequest() { OmitRepeatFrequency=OmitRepeat };
                    }
                    else if (TestType == tComputerSingleFrequency)
                    {
                        c = new SingleFrequencyComputerTestRequest() { Frequency = SingleFrequencyValue };
                    }
                    else
                    {
                        c = new BekesyTestRequest();
                    }
                    test = c;

                    // The 2-of-3 choice maps to 2 matches; anything else, meaning 3-of-5, maps to
                    // 3.
                    if (Test2Of3)
                        c.LevelsToMatch = 2;
                    else
                        c.LevelsToMatch = 3;

                    // Any ear selection other than left or right, including no selection, becomes
                    // Both.
                    if (comboEars.SelectedItem == eLeft)
                        c.Ears = Ear.Left;
                    else if (comboEars.SelectedItem == eRight)
                        c.Ears = Ear.Right;
                    else
                        c.Ears = Ear.Both;

                    // Writes the ear back into comboEars: Left keeps the current selection, which
                    // is already eLeft, while Right and Both reselect their items.
                    switch(c.Ears)
                    {

                        case Ear.Left:
                            break;
                        case Ear.Right:
                            comboEars.SelectedItem = eRight;
                            break;
                        default:
                            comboEars.SelectedItem = eBoth;
                            break;
                    }

                }
                else
                {
                    test = new ManualTestRequest();
                }

                // Only 125, 250, 750, 1500 and 8000 Hz are copied from the flags. These are the
                // boxes the computer and Bekesy setups can leave enabled; the other boxes are
                // disabled and forced checked in those setups, and they are not added here.
                if (Hz125) test.Frequencies.Add(125);
                if (Hz250) test.Frequencies.Add(250);
                if (Hz750) test.Frequencies.Add(750);
                if (Hz1500) test.Frequencies.Add(1500);
                if (Hz8000) test.Frequencies.Add(8000);

                // Falls back to 40 when neither 20 nor 30 is selected.
                if (StartLevel20)
                    test.StartLevel = 20;
                else if (StartLevel30)
                    test.StartLevel = 30;
                else
                    test.StartLevel = 40;

                test.Familiarize = StartFamiliar;
                test.Beep = BeepFinish;

                test.ActionOnFail = BadFrequencyAction.Skip;

                // Starts at 3. A missing combo or selection, or r0, gives 0; r1 to r3 give 1 to 3;
                // any other selected item keeps the 3.
                test.ErrorRepeats = 3;
                if (comboOnError == null || comboOnError.SelectedItem == null || comboOnError.SelectedItem.Equals(r0))
                {
                    test.ErrorRepeats = 0;
                }
                else if (comboOnError.SelectedItem.Equals(r1))
                {
                    test.ErrorRepeats = 1;
                }
                else if (comboOnError.SelectedItem.Equals(r2))
                {
                    test.ErrorRepeats = 2;
                }
                else if (comboOnError.SelectedItem.Equals(r3))
                {
                    test.ErrorRepeats = 3;
                }

                // ActionOnFail stays Skip unless cpause is the selected item.
                if (cskip.Equals(comboAndThen.SelectedItem))
                {
                    test.ActionOnFail = BadFrequencyAction.Skip;
                }
                if (cpause.Equals(comboAndThen.SelectedItem))
                {
                    test.ActionOnFail = BadFrequencyAction.Pause;
                }

                return test;
            }
            // Picks the test type first, because the setup methods reset TestType and the
            // checkboxes, and then writes the remaining values over that state.
            set
            {
                _parameters = value;

                // The type checks run in this order, so a value that passes the
                // ComputerTestRequest check is handled as a full computer test before the
                // single-frequency and Bekesy checks are reached.
                if (value is ComputerTestRequest)
                {
                    SetupForComputerTest();

                    ComputerTestRequest c = (ComputerTestRequest)value;

                    OmitRepeat = c.OmitRepeatFrequency;

                    // Any count other than 2 selects 3-of-5.
                    if (c.LevelsToMatch == 2) 
                        Test2Of3 = true;
                    else
                        Test3Of5 = true;

                    switch(c.Ears)
                    {
                        case Ear.Left:
                            comboEars.SelectedItem = eLeft;
                            break;
                        case Ear.Right:
                            comboEars.SelectedItem = eRight;
                            break;
                        default:
                            comboEars.SelectedItem = eBoth;
                            break;
                    }

                }
                else if (value is SingleFrequencyComputerTestRequest)
                {
                    SetupForSingleFrequencyComputerTest();
                    // IndexOf gives -1 for a frequency not in the list; no box is then checked,
                    // and the setup above has already left all of them unchecked.
                    var freqs = _frequencies.ToArray();
                    int i = Array.IndexOf(freqs, ((SingleFrequencyComputerTestRequest)value).Frequency);

                    if (i >= 0)
                    { 
                        _checkBoxes[i].IsChecked = true;
                    }

                }
                else if (value is BekesyTestRequest)
                {
                    SetupForBekesyTest();
                    
                }
                else
                {
                    SetupForManualTest();
                }

                

                // Frequencies are only switched on here, never off, and only the five selectable
                // ones are restored; single-frequency and manual requests skip this step.
                if (value is ComputerTestRequest || value is BekesyTestRequest)
                {
                    if (value.Frequencies.Contains(125)) Hz125 = true;
                    if (value.Frequencies.Contains(250)) Hz250 = true;
                    if (value.Frequencies.Contains(750)) Hz750 = true;
                    if (value.Frequencies.Contains(1500)) Hz1500 = true;
                    if (value.Frequencies.Contains(8000)) Hz8000 = true;
                }

                // Any start level other than 20 or 30 selects 40.
                if (value.StartLevel == 20)
                    StartLevel20 = true;
                else if (value.StartLevel == 30)
                    StartLevel30 = true;
                else
                    StartLevel40 = true;

                StartFamiliar = value.Familiarize;
                BeepFinish = value.Beep;
                // Repeat counts outside 0 to 3 are shown as r0.
                switch(value.ErrorRepeats)
                {
                    case 0:
                        comboOnError.SelectedItem = r0;
                        break;
                    case 1:
                        comboOnError.SelectedItem = r1;
                        break;
                    case 2:
                        comboOnError.SelectedItem = r2;
                        break;
                    case 3:
                        comboOnError.SelectedItem = r3;
                        break;
                    default:
                        comboOnError.SelectedItem = r0;
                        break;
                    
                }

                // Any action other than Skip is shown as pause.
                if (value.ActionOnFail == BadFrequencyAction.Skip)
                {
                    comboAndThen.SelectedItem = cskip;
                }
                else
                {
                    comboAndThen.SelectedItem = cpause;
                }
            }
        }

        /// <summary>
        /// Makes bold the checkboxes for 125, 250, 1500 and 8000 Hz when the earlier test's
        /// frequencies contain them; nothing here sets a box back to normal weight.
        /// </summary>
        public AudiometryTest Previous
		{
			set
			{
                var freqs = value.GetFrequencies();
                
                if (freqs.Contains(125)) f125.FontWeight = FontWeights.Bold;
                if (freqs.Contains(250)) f250.FontWeight = FontWeights.Bold;
                if (freqs.Contains(1500)) f1500.FontWeight = FontWeights.Bold;
                if (freqs.Contains(8000)) f8000.FontWeight = FontWeights.Bold;
       		}

        }

        public ConnectionManager ConnectionManager
        {
            get;
            private set;
        }

		/// <summary>
		/// Null disables the test options and OK. Any value enables both, and the Bekesy entry is
		/// kept in comboTestType only when the type equals default(DeviceType), the enum's zero
		/// value. It is removed for any other type and added back once, without duplicates, when
		/// the default type returns.
		/// </summary>
		protected DeviceType? Device
		{
			get
			{
				return _deviceType;
			}
			set
			{
				_deviceType = value;
				if (!value.HasValue)
				{
					TestOptions.IsEnabled = false;
					btnOK.IsEnabled = false;
				}
				else
				{
					TestOptions.IsEnabled = true;
					btnOK.IsEnabled = true;

					if (value.Value != default(DeviceType))
					{
						if (comboTestType.Items.Contains(tBekesy))  comboTestType.Items.Remove(tBekesy);
					}
					else
					{
						if (!comboTestType.Items.Contains(tBekesy)) comboTestType.Items.Add(tBekesy);
					}
				}
			}
		}

        #region PropertyChangeSupport

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

  
        protected void OnPropertyChanged(string name)
		{
			// Copying the delegate to a local means a handler removed between the null check and
			// the call cannot cause a null reference.
			PropertyChangedEventHandler handler = PropertyChanged;

			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}

        private void freq_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void f125_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Adds the chosen unit as "BelveLix " plus its serial number, once only, and then selects
        /// it. The selection change runs CheckConnection, which parses the serial number back out
        /// of that text.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            BrowseForBelveLix b = new BrowseForBelveLix(BririRio.BririRio.Instance) { Owner = this };
            if (b.ShowDialog() == true)
            {
                string sn = b.SelectedConnection.Box.SerialNumber;
                string t = "BelveLix " + sn;
                if (!Connections.Contains(t))
                {
                    Connections.Add(t);
                    OnPropertyChanged("Connections");
                }
                comboConnection.SelectedItem = t;
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            CheckConnection();
        }

        /// <summary>
        /// USB is matched by exact text, and every other entry is treated as a network unit named
        /// by its serial number. The WaitCursor is disposed when the using block ends, including on
        /// the early return.
        /// </summary>
        private void CheckConnection()
        {
            if (comboConnection.SelectedItem == null) return;
            using (new WaitCursor())
            {
                string i = comboConnection.SelectedItem.ToString();
                if (i == "USB")
                {
                    SelectUSBConnection();
                    return;
                }

                // The serial number is the text after the last space. For example, "BelveLix ABC"
                // gives "ABC". With no space, LastIndexOf returns -1 and the whole string is used.
                string sn = i.Substring(i.LastIndexOf(' ') + 1);
                SelectBelvelixConnection(sn);
            }

        }

        /// <summary>
        /// Any exception while connecting becomes a label message; Device stays null from Connect,
        /// so OK stays disabled.
        /// </summary>
        protected void SelectUSBConnection()
		{
			try
			{
				Connect(ConnectionManager.USB);
            }
            catch (Exception)
			{
				labelDevice.Content = "Could not connect to device";
            }
        }

		/// <summary>
		/// A device that cannot be found, and each of the five listed exceptions, is reported in
		/// labelDevice; any other exception propagates to the caller.
		/// </summary>
		protected void SelectBelvelixConnection(string sn)
		{
			try
			{
              IDeviceComm device = ConnectionManager.GetWifi(sn);
              if (device == null)
              {
                    labelDevice.Content = "Cannot find device on network";
                    return;
              }


              Connect(device);
            }
            catch (ResponseTimeoutException)
			{
				labelDevice.Content = "Timeout waiting for response";
			}
			catch (FaultyInstrumentException)
			{
				labelDevice.Content = "Unexpected response - faulty instrument?";
			}
			catch (BadPasswordException)
			{
				labelDevice.Content = "Unexpected response - bad pw?";
            }
			catch (BadCalibrationDateException)
			{
				labelDevice.Content = "Unexpected response - bad calibration date?";
			}
			catch (LostConnectionException)
			{
				labelDevice.Content = "Unexpected response -lost connection?";
			}


        }

		/// <summary>
		/// Clearing Device first disables the options and OK until Init and RefreshPC850 both
		/// succeed. If Init throws, AudiometerConnection already holds the new PC850 but Device
		/// stays null.
		/// </summary>
		protected void Connect(IDeviceComm dc)
		{
			Device = null;
			
			AudiometerConnection = new PC850(dc);
			AudiometerConnection.Init();
            

			RefreshPC850();
        }
  
        private void RefreshPC850()
        {
            // Device is set last, so the options become enabled only after the label shows the
            // type and serial number.
            var type = AudiometerConnection.Type;
            var sn = AudiometerConnection.SerialNumber;

            labelDevice.Content = "Connected to " + type.ToString() + " S/N " + sn.ToString();

            Device = type;
        }

        /// <summary>
        /// The mask leaves 125, 250, 750, 1500 and 8000 Hz for the user to choose. Every other box
        /// is disabled and forced checked, and the enabled boxes keep their current state.
        /// </summary>
        private void SetupForBekesyTest()
        {
            TestType = tBekesy;
            FrequencyGroup.IsEnabled = true;
            bool[] b = new bool[] { true, true, false, true, false, true, false, false, false, false, true };
            for (int i = 0; i < _checkBoxes.Length; i++)
            {
                _checkBoxes[i].IsEnabled = b[i];
                if (!b[i])
                    _checkBoxes[i].IsChecked = true;
            }


        }

        /// <summary>
        /// Enables and clears every box so the user can pick one. For the Icon type the 750 Hz box
        /// at index 3 is disabled, and it stays unchecked.
        /// </summary>
        private void SetupForSingleFrequencyComputerTest()
        {
            TestType = tComputerSingleFrequency;
            FrequencyGroup.IsEnabled = true;
            foreach (var c in _checkBoxes)
            {
                c.IsEnabled = true;
                c.IsChecked = false;
            }

            if (Device == DeviceType.Icon)
            {
                _checkBoxes[3].IsEnabled = false;
            }

        }

        /// <summary>
        /// Uses the same mask as the Bekesy setup except at 750 Hz. The local icon is true when the
        /// device is not Icon, and in that case 750 Hz stays selectable; for Icon the box is
        /// disabled.
        /// </summary>
        private void SetupForComputerTest()
        {
            TestType = tComputer;
            FrequencyGroup.IsEnabled = true;
            bool icon = Device != DeviceType.Icon;
            bool[] b = new bool[] { true, true, false, icon, false, true, false, false, false, false, true };
            for (int i = 0; i < _checkBoxes.Length; i++)
            {
                _checkBoxes[i].IsEnabled = b[i];
                if (!b[i])
                    _checkBoxes[i].IsChecked = true;
            }
            // Runs after the loop so that, for Icon, the 750 Hz box the loop forced checked ends
            // up unchecked.
            if (!icon)
                _checkBoxes[3].IsChecked = false;
        }

        /// <summary>
        /// Only disables the frequency group; the checkbox states are left as they were.
        /// </summary>
        private void SetupForManualTest()
        {
            TestType = tManual;
            FrequencyGroup.IsEnabled = false;
        }

        /// <summary>
        /// Stores every listed connection and makes the current selection the default. It reads
        /// comboConnection.SelectedItem, so a selection must exist.
        /// </summary>
        public void SaveOptions()
        {
            RememberedConnections r = new RememberedConnections();

            r.Connections = Connections.ToList();
            r.DefaultConnection = comboConnection.SelectedItem.ToString();

            Settings.Default.RememberedConnections = r;
            Settings.Default.Save();
        }


        /// <summary>
        /// Reconnects only while the connection choices are enabled; the constructor disables them
        /// when a device is supplied.
        /// </summary>
        private void comboConnection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ConnectionOptions.IsEnabled)
                CheckConnection();
        }

        /// <summary>
        /// Options are saved on every close, whether through OK, Cancel or the window frame.
        /// </summary>
        private void MetroWindow_Closed(object sender, EventArgs e)
        {
            SaveOptions();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// IsComputerTest covers the computer, single-frequency and Bekesy entries. A
        /// single-frequency test cannot use both ears, so eBoth is disabled and a Both choice
        /// becomes Left before the matching setup method runs.
        /// </summary>
        private void comboTestType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsComputerTest = Object.Equals(comboTestType.SelectedItem, tComputer) || Object.Equals(comboTestType.SelectedItem, tComputerSingleFrequency) || Object.Equals(comboTestType.SelectedItem, tBekesy);
            OnPropertyChanged("IsComputerTest");

            eBoth.IsEnabled = !Object.Equals(comboTestType.SelectedItem, tComputerSingleFrequency);
            if (Object.Equals(comboTestType.SelectedItem, tComputerSingleFrequency) && TestEars == eBoth)
            {
                TestEars = eLeft;
            }

            if (Object.Equals(comboTestType.SelectedItem, tComputerSingleFrequency))
            {
                SetupForSingleFrequencyComputerTest();
            }
            else if (Object.Equals(comboTestType.SelectedItem, tComputer))
            {
                SetupForComputerTest();
            }
            else if (Object.Equals(comboTestType.SelectedItem, tBekesy))
            {
                SetupForBekesyTest();
            }
            else
            {
                SetupForManualTest();
            }
        }

        
    }
}
