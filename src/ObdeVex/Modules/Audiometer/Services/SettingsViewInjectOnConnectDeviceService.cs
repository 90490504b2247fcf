/*
 * Keeps the calibration and auto-test settings views in the "ContentSettingsRegion" region while a
 * device is connected. When the device-ready state changes, the views are added or removed if the
 * region exists. When the region manager's region collection changes, the views are added to a
 * newly added region if a device is connected, or removed from a region that is being dropped.
 * Both views are created once and reused, so the same instances can later be removed.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Prism.Regions;
using TeslaIntegration.Connection;
using ObdeVex.Modules.Audiometer.Views;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class SettingsViewInjectOnConnectDeviceService 
    {
        private AudiometryAutoTestSettingsView audiometryAutoTestSettingsView;
        private CalibrationSettingsView calibrationSettingsView;
        private  DeviceIsConnectedChangedNotifier deviceIsConnectedChangedNotifier;
        /// <summary>
        /// Starts false and is updated only by the device-ready handler, so a region added before
        /// the first device event gets no views.
        /// </summary>
        private bool isDeviceConnected;
        private IRegionManager regionManager;

        public SettingsViewInjectOnConnectDeviceService(DeviceIsConnectedChangedNotifier deviceIsConnectedChangedNotifier,
            IRegionManager regionManager)
        {
            if (regionManager != null)
            {
                regionManager.Regions.CollectionChanged += this.Regions_CollectionChanged;
                this.regionManager = regionManager;
            }

            if (deviceIsConnectedChangedNotifier != null)
            {
                this.deviceIsConnectedChangedNotifier = deviceIsConnectedChangedNotifier;
                this.deviceIsConnectedChangedNotifier.IsDeviceReadyChanged += this.CalibrationSettingsRegionService_IsDeviceReadyChanged;
            }
        }

        /// <summary>
        /// True only while a region named "ContentSettingsRegion" is registered, which keeps the
        /// indexer lookups below from running against a missing region.
        /// </summary>
        private bool AreSettingsEnabled()
        {
            return this.regionManager.Regions.Any(r => r.Name == "ContentSettingsRegion");
        }

        private void CalibrationSettingsRegionService_IsDeviceReadyChanged()
        {
            this.isDeviceConnected = this.deviceIsConnectedChangedNotifier.IsDeviceConnected;

            if (this.AreSettingsEnabled())
            {
                // The presence of CalibrationSettingsView marks both views, so a repeated connect
                // event does not add them twice.
                if (this.isDeviceConnected &&
                    this.regionManager.Regions["ContentSettingsRegion"].Views.All(r =>
                        r.GetType() != typeof(CalibrationSettingsView)))
                {
                    // Dispatcher.Invoke runs the region changes on the UI thread and blocks until
                    // they finish.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.CreateViewsWhenNeeded();
                        this.regionManager.Regions["ContentSettingsRegion"].Add(this.calibrationSettingsView);
                        this.regionManager.Regions["ContentSettingsRegion"].Add(this.audiometryAutoTestSettingsView);
                    });
                }
                else if(!this.isDeviceConnected &&
                        this.regionManager.Regions["ContentSettingsRegion"].Views.Any(r =>
                            r.GetType() == typeof(CalibrationSettingsView)))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.regionManager.Regions["ContentSettingsRegion"].Remove(this.calibrationSettingsView);
                        this.regionManager.Regions["ContentSettingsRegion"].Remove(this.audiometryAutoTestSettingsView);
                    });
                }
            }
        }

        /// <summary>
        /// The same instances must be kept, because Remove needs the exact objects that were added.
        /// </summary>
        private void CreateViewsWhenNeeded()
        {
            if (this.calibrationSettingsView == null)
            {
                this.calibrationSettingsView = new CalibrationSettingsView();
            }

            if (this.audiometryAutoTestSettingsView == null)
            {
                this.audiometryAutoTestSettingsView = new AudiometryAutoTestSettingsView();
            }
        }

        private void Regions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only the first added item is checked. For example, if the settings region is
                // added second in a batch, it gets no views.
                if (this.isDeviceConnected && (new object[] { e.NewItems[0] }).Any(r => ((Region)r).Name == "ContentSettingsRegion")
                    && this.regionManager.Regions["ContentSettingsRegion"].Views.All(r => r.GetType() != typeof(CalibrationSettingsView)))
                {
                    this.CreateViewsWhenNeeded();

                    this.regionManager.Regions["ContentSettingsRegion"].Add(this.calibrationSettingsView);
                    this.regionManager.Regions["ContentSettingsRegion"].Add(this.audiometryAutoTestSettingsView);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Only the first removed item is inspected, and it is assumed to be a Region.
                var removedObjects = new object[] { e.OldItems[0] };

                if (removedObjects.Any(r => ((Region)r).Name == "ContentSettingsRegion"))
                {
                    var region = (Region)removedObjects.First(r => ((Region)r).Name == "ContentSettingsRegion");

                    // Views are removed from the outgoing region itself, because it may no longer
                    // be reachable through the region manager.
                    if (region.Views.Any(r => r.GetType() == typeof(CalibrationSettingsView)))
                    {
                        region.Remove(this.calibrationSettingsView);
                        region.Remove(this.audiometryAutoTestSettingsView);
                    }
                }
            }
        }
    }
}
