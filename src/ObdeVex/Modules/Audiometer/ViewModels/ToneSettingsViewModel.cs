/*
 * Backs the tone settings tab. It loads display flags and the list of PTA frequencies from
 * SettingsService, keeps that list sorted as the add and remove commands edit it, and writes
 * everything back when SettingsSaveEvent arrives. It tracks whether the device from
 * TestDeviceService is connected by listening to the device's IsConnectedChanged and rewires when
 * the service reports a new connection. SettingsClosingEvent removes both aggregator
 * subscriptions, so a closed tab no longer saves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bralera.Common.Logging;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Modules.Audiometer.Events;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using TeslaIntegration.Connection;
using TeslaIntegration.Interfaces;
using Resources = ObdeVex.I18nResources.Properties.Resources;

namespace ObdeVex.Modules.Audiometer.ViewModels {
    /// <summary>
    /// Tone settings tab view model.
    /// </summary>
    public class ToneSettingsViewModel : BindableBase {
        private readonly TestDeviceService deviceService;
        private readonly IEventAggregator eventAggregator;
        private readonly SettingsService settings;
        private bool _categorisationAvailable;
        private IDevice _device;
        private bool _isDeviceConnected;
        private bool _isTouchControlVisible;
        private bool _showExtendedRangeNotification;
        private bool _simpleDisplay;
        private string _title;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="settings">Instance of SettingsService.</param>
        /// <param name="eventAggregator">Instance of IEventAggregator.</param>
        /// <param name="deviceService">Instance of TestDeviceService.</param>
        public ToneSettingsViewModel(SettingsService settings, IEventAggregator eventAggregator, TestDeviceService deviceService) {
            Title = Resources.Tone;

            // Both subscriptions are made only with a non-null aggregator and are undone together
            // in SettingsClosing.
            if (eventAggregator != null) {
                this.eventAggregator = eventAggregator;
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(SaveSettings);
                eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(SettingsClosing);
            }

            // Must run after the aggregator block, because InitPtaComponents publishes through
            // eventAggregator.
            if (settings != null) {
                this.settings = settings;
                this.ShowExtendedRangeNotification = settings.ShowExtendedRangeNotification;
                this.SimpleDisplay = settings.SimpleDisplay;
                this.IsTouchControlVisible = settings.IsTouchControlVisible;
                // This also creates the add and remove commands, so they exist only when a
                // SettingsService was supplied.
                InitPtaComponents();
            }

            if (deviceService != null) {
                this.deviceService = deviceService;
                // Picks up any device that is already present, then rewires on each later
                // DeviceConnected.
                WireUpDevice();
                deviceService.DeviceConnected += DeviceServiceDeviceConnected;
            }
        }

        /// <summary>
        /// Add PTA frequency command.
        /// </summary>
        public DelegateCommand<int?> AddPtaFrequency { get; private set; }
        /// <summary>
        /// Ten fixed values in ascending order that the view can offer for the PTA list; the add
        /// command does not check membership in this list.
        /// </summary>
        public List<int> AvailableFreqs { get; } = new List<int>(){
            125, 250, 500, 750, 1000, 2000, 3000, 4000, 6000, 8000
        };

        private List<string> _categories = new List<string>();
        /// <summary>
        /// Categories value.
        /// </summary>
        public List<string> Categories {
            get {
                return _categories;
            }
            set {
                SetProperty(ref _categories, value);
            }
        }

        /// <summary>
        /// CategorisationAvailable value.
        /// </summary>
        public bool CategorisationAvailable {
            get {
                return _categorisationAvailable;
            }
            set {
                SetProperty(ref _categorisationAvailable, value);
            }
        }

        /// <summary>
        /// IsDeviceConnected value.
        /// </summary>
        public bool IsDeviceConnected {
            get {
                return _isDeviceConnected;
            }
            set {
                SetProperty(ref _isDeviceConnected, value);
            }
        }

        /// <summary>
        /// IsTouchControlVisible value.
        /// </summary>
        public bool IsTouchControlVisible {
            get {
                return _isTouchControlVisible;
            }
            set {
                SetProperty(ref _isTouchControlVisible, value);
            }
        }

        /// <summary>
        /// A plain auto property, so replacing the collection raises no change notification. It is
        /// replaced only during construction, and after that it is edited in place.
        /// </summary>
        public ObservableCollection<int?> PtaFreqs { get; set; } = new ObservableCollection<int?>();

        /// <summary>
        /// Remove PTA frequency command.
        /// </summary>
        public DelegateCommand<int?> RemovePtaFrequency { get; private set; }

        /// <summary>
        /// ShowExtendedRangeNotification value.
        /// </summary>
        public bool ShowExtendedRangeNotification {
            get {
                return _showExtendedRangeNotification;
            }
            set {
                SetProperty(ref _showExtendedRangeNotification, value);
            }
        }

        /// <summary>
        /// SimpleDisplay value.
        /// </summary>
        public bool SimpleDisplay {
            get {
                return _simpleDisplay;
            }
            set {
                SetProperty(ref _simpleDisplay, value);
            }
        }

        /// <summary>
        /// Tab title.
        /// </summary>
        public string Title {
            get {
                return _title;
            }
            set {
                SetProperty(ref _title, value);
            }
        }

        private void DeviceIsConnectedChanged() {
            // False when there is no device, otherwise the device's own connection state.
            IsDeviceConnected = _device != null && _device.IsConnected;
        }

        private void DeviceServiceDeviceConnected(object sender, EventArgs e) {
            WireUpDevice();
        }

        private void InitCommands() {
            RemovePtaFrequency = new DelegateCommand<int?>((freq) => {
                // Ignores null and values not in the list. Remove drops only the first match, so a
                // value added twice needs two removals.
                if (freq.HasValue && PtaFreqs.Contains(freq)) {
                    PtaFreqs.Remove(freq);
                }
            });
            AddPtaFrequency = new DelegateCommand<int?>((freq)=> {
                if (freq.HasValue) {
                    // Duplicates are not checked. The list is then copied, cleared and refilled in
                    // ascending order, keeping the same collection instance for bindings. For
                    // example, {500, 1000, 2000} plus 750 gives {500, 750, 1000, 2000}.
                    PtaFreqs.Add(freq);
                    var temp = new ObservableCollection<int?>(PtaFreqs);
                    PtaFreqs.Clear();
                    var sorted = temp.OrderBy(x => x);
                    PtaFreqs.AddRange(sorted);
                }
            });
        }

        private void InitPtaComponents() {
            // A stored list is used in its stored order; with none stored, the default is 500,
            // 1000 and 2000.
            if (settings.PtaFrequencies != null) {
                PtaFreqs = new ObservableCollection<int?>(settings.PtaFrequencies.Select(x => (int?)x));
            }
            else {
                PtaFreqs = new ObservableCollection<int?> { 500, 1000, 2000 };
            }

            // The commands are created here, after PtaFreqs is set, and they edit whichever
            // collection PtaFreqs holds.
            InitCommands();

            // Notifies listeners, with no payload, that the PTA list is available after loading.
            eventAggregator.GetEvent<PtaFrequenciesChanged>().Publish();
        }

        private void SaveSettings() {
            // Null entries are dropped and the rest are stored as an int array. The change event
            // is raised before the other flags are written and before Save.
            settings.PtaFrequencies = PtaFreqs.Where(x => x.HasValue).Select(x => x.Value).ToArray();
            eventAggregator.GetEvent<PtaFrequenciesChanged>().Publish();
            settings.ShowExtendedRangeNotification = ShowExtendedRangeNotification;
            settings.SimpleDisplay = SimpleDisplay;
            settings.IsTouchControlVisible = IsTouchControlVisible;
            settings.Save();
        }

        /// <summary>
        /// After this, the instance stops reacting to save and closing events.
        /// </summary>
        private void SettingsClosing() {
            if (eventAggregator != null) {
                eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(SaveSettings);
                eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(SettingsClosing);
            }
        }

        /// <summary>
        /// Replaces the tracked device with whatever the service returns now. If that is null,
        /// IsDeviceConnected keeps its previous value.
        /// </summary>
        private void WireUpDevice() {
            _device = deviceService.GetDevice();

            if (_device != null) {
                // The handler recomputes the connection flag on every change; the current state is
                // copied immediately below so the view does not wait for the first change.
                _device.IsConnectedChanged += DeviceIsConnectedChanged;
                IsDeviceConnected = _device.IsConnected;
            }
        }
    }
}
