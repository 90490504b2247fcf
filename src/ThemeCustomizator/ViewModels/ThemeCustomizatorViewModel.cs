/*
 * View model for the colour settings page. It copies four stored colours into Color1 to Color4 for
 * binding and listens on the event aggregator. A save event writes them back into the shared
 * SettingsService, persists them and reapplies the theme, and a closing event removes both
 * subscriptions. Body and paper colours are not edited here, so reapplying uses whatever the
 * settings already hold for them.
 */
using ObdeVex.Modules.Common.Events;
using Prism.Events;
using Prism.Mvvm;
using System;
using ThemeCustomizator.Services;
using ThemeCustomizator.Tools;

namespace ThemeCustomizator.ViewModels
{
    public class ThemeCustomizatorViewModel : BindableBase
    {
        /// <summary>
        /// Color1 to Color4 hold the primary, primary text, secondary and secondary text colour
        /// strings, in that order.
        /// </summary>
        private string color1;
        private string color2;
        private string color3;
        private string color4;

        private IEventAggregator eventAggregator;
        private SettingsService settingsService;
        private string title;

        public ThemeCustomizatorViewModel(IEventAggregator eventAggregator, SettingsService settingsService)
        {
            Title = "Colors";
            // With no aggregator nothing is subscribed, so no save or closing event reaches this
            // view model and Dispose does nothing.
            if (eventAggregator != null)
            {
                this.eventAggregator = eventAggregator;
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(SaveSettings);
                eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(Dispose);
            }

            this.settingsService = settingsService;
            // Values are copied once; later edits stay in these fields and reach the settings only
            // on a save event.
            Color1 = settingsService.PrimaryColor;
            Color2 = settingsService.PrimaryTextColor;
            Color3 = settingsService.SecondaryColor;
            Color4 = settingsService.SecondaryTextColor;
        }

        #region Propiedades

        public string Color1
        {
            get
            {
                return color1;
            }
            set
            {
                SetProperty(ref color1, value);
            }
        }

        public string Color2
        {
            get
            {
                return color2;
            }
            set
            {
                SetProperty(ref color2, value);
            }
        }

        public string Color3
        {
            get
            {
                return color3;
            }
            set
            {
                SetProperty(ref color3, value);
            }
        }

        public string Color4
        {
            get
            {
                return color4;
            }
            set
            {
                SetProperty(ref color4, value);
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value);
            }
        }

        #endregion

        /// <summary>
        /// Subscribed to the closing event, so closing unsubscribes both handlers and the view
        /// model stops reacting to later saves.
        /// </summary>
        public void Dispose()
        {
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(SaveSettings);
                eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(Dispose);
            }
        }

        private void SaveSettings()
        {
            settingsService.PrimaryColor = Color1;
            settingsService.PrimaryTextColor = Color2;
            settingsService.SecondaryColor = Color3;
            settingsService.SecondaryTextColor = Color4;
            // Settings are written and saved before the theme is rebuilt, because
            // SettingsThemeColorService reads them at call time and would otherwise apply the old
            // values.
            settingsService.Save();

            Customizator customizator = new Customizator(new SettingsThemeColorService(settingsService));
            customizator.ApplyColors();
        }
    }
}
