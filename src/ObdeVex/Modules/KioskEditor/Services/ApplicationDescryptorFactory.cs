/*
 * Builds the starting application definition for the kiosk editor. Its slide sequence holds just a
 * start screen followed by an end screen, and it also gets a default colour set, an empty image
 * map and a preset-settings element. The slides come from the injected SlideElementFactory. The
 * settings element is seeded with a PIN entry and then handed to SettingsDescryptorBuilder, which
 * fills it from five settings services in turn before the definition is returned.
 */
using System.Collections.Generic;
using System.Windows.Media;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Common.Enums;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.ViewModels;
using ObdeVex.Modules.KioskEditor.Services.DefaultSettingsServices;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class ApplicationDescryptorFactory
    {
        /// <summary>
        /// Creates the slide elements for the start and end screens; it is supplied by the caller
        /// and never replaced.
        /// </summary>
        private readonly SlideElementFactory slideDescryptorFactory;

        public ApplicationDescryptorFactory(SlideElementFactory slideDescryptorFactory)
        {
            this.slideDescryptorFactory = slideDescryptorFactory;
        }

        public ApplicationDescryptor CreateEmptyDefinition()
        {
            // Default theme: light grey body, white paper and secondary, black primary and
            // secondary text, dark grey primary text; under the names the theme colours service
            // reads them by (body, paper, primary, primary text, secondary, secondary text).
            var colors = new ColorsDescryptor();
            colors.SetColor(ColorsNames.ActionsBody, Colors.LightGray);
            colors.SetColor(ColorsNames.ButtonPrimaryText, Colors.DarkGray);
            colors.SetColor(ColorsNames.ButtonSecondaryText, Colors.Black);
            colors.SetColor(ColorsNames.ActionsPaper, Colors.White);
            colors.SetColor(ColorsNames.ButtonSecondary, Colors.White);
            colors.SetColor(ColorsNames.ButtonPrimary, Colors.Black);

            var result = new ApplicationDescryptor
            {
                ViewsOrder = new List<SlideElement>
                {
                    slideDescryptorFactory.CreateSlideElement(typeof(StartScreenViewModel)),
                    slideDescryptorFactory.CreateSlideElement(typeof(EndScreenViewModel))
                },
                ColorsDescryptor = colors,
                ImageDescryptor = new ImagesDescryptor {ImageData = new Dictionary<string, string>()}
            };

            // The settings PIN entry is created before the builder runs, so the settings are
            // filled in on top of it.
            result.PresetSettingsDescryptor = new SlideElement()
            {
                Properties = new Dictionary<string, string>()
                {
                    { PresetSettingsNames.SettingsPIN.ToString(), "1234" }
                }
            };

            // The builder is given the very element instance stored on result, so what it fills
            // lands in the returned definition.
            var settingDescryptorBuilder = new SettingsDescryptorBuilder(result.PresetSettingsDescryptor);

            // The five services are applied in this order to the one shared element.
            settingDescryptorBuilder.FillSettings(new AutoTestSettingServiceMock());
            settingDescryptorBuilder.FillSettings(new DefaultKioskPrintoutSettingsService());
            settingDescryptorBuilder.FillSettings(new DefaultMailboxSettingsService());
            settingDescryptorBuilder.FillSettings(new DefaultPrintoutSettingsService());
            settingDescryptorBuilder.FillSettings(new DefaultAppSettingsService());

            return result;
        }
    }
}
