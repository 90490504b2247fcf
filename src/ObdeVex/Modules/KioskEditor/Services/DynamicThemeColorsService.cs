/*
 * Keeps six theme colors in fields mirrored from the current descriptor's ColorsDescryptor, and
 * pushes them to the theme through Customizator. At construction, and whenever a non-null
 * descriptor is assigned, LoadColors copies the stored colors into the fields and applies the
 * theme once. Each setter reapplies the theme only when its color actually changed, then writes
 * the new value back under its ColorsNames key. colorsDescryptor stays null until the first load,
 * so a setter that changes a color before then throws.
 */
using System;
using System.Windows.Media;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Enums;
using ThemeCustomizator.Services;
using ThemeCustomizator.Tools;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class DynamicThemeColorsService : IThemeColorsService
    {
        private readonly IAppDescryptorService appDefinitionService;
        private Color bodyColor;
        /// <summary>
        /// This is the descriptor's own ColorsDescryptor object, so the setters modify the
        /// descriptor directly.
        /// </summary>
        private ColorsDescryptor colorsDescryptor;

        private Color paperColor;
        private Color primaryColor;

        private Color primaryTextColor;

        private Color secondaryColor;

        private Color secondaryTextColor;

        public DynamicThemeColorsService(
            IAppDescryptorService appDefinitionService
        )
        {
            this.appDefinitionService = appDefinitionService;
            appDefinitionService.ApplicationDescryptorChanged +=
                AppDefinitionService_ApplicationDescryptorChanged;

            if (appDefinitionService.ApplicationDescryptor != null)
                LoadColors();
        }

        public Color GetBodyColor()
        {
            return bodyColor;
        }

        public Color GetPaperColor()
        {
            return paperColor;
        }

        public Color GetPrimaryColor()
        {
            return primaryColor;
        }

        public Color GetPrimaryTextColor()
        {
            return primaryTextColor;
        }

        public Color GetSecondaryColor()
        {
            return secondaryColor;
        }

        public Color GetSecondaryTextColor()
        {
            return secondaryTextColor;
        }

        public void SetBodyColor(Color value)
        {
            // Field first, then descriptor; an unchanged value touches neither and does not
            // reapply the theme.
            if (SetColor(ref bodyColor, value))
                colorsDescryptor.SetColor(ColorsNames.ActionsBody, value);
        }

        public void SetPaperColor(Color value)
        {
            if (SetColor(ref paperColor, value))
                colorsDescryptor.SetColor(ColorsNames.ActionsPaper, value);
        }

        public void SetPrimaryColor(Color value)
        {
            if (SetColor(ref primaryColor, value))
                colorsDescryptor.SetColor(ColorsNames.ButtonPrimary, value);
        }

        public void SetPrimaryTextColor(Color value)
        {
            if (SetColor(ref primaryTextColor, value))
                colorsDescryptor.SetColor(ColorsNames.ButtonPrimaryText, value);
        }

        public void SetSecondaryColor(Color value)
        {
            if (SetColor(ref secondaryColor, value))
                colorsDescryptor.SetColor(ColorsNames.ButtonSecondary, value);
        }

        public void SetSecondaryTextColor(Color value)
        {
            if (SetColor(ref secondaryTextColor, value))
                colorsDescryptor.SetColor(ColorsNames.ButtonSecondaryText, value);
        }

        /// <summary>
        /// A null descriptor is ignored: the fields keep the previous colors and colorsDescryptor
        /// still refers to the old store.
        /// </summary>
        private void AppDefinitionService_ApplicationDescryptorChanged(object sender, EventArgs e)
        {
            if (appDefinitionService.ApplicationDescryptor != null)
                LoadColors();
        }

        private void LoadColors()
        {
            colorsDescryptor = appDefinitionService.ApplicationDescryptor.ColorsDescryptor;

            // TryGetColor leaves a field untouched when its key is missing. For example, a
            // descriptor without ButtonSecondary keeps the previous secondary color, or
            // default(Color), which is transparent black.
            colorsDescryptor.TryGetColor(ColorsNames.ButtonPrimary, ref primaryColor);
            colorsDescryptor.TryGetColor(ColorsNames.ButtonPrimaryText, ref primaryTextColor);
            colorsDescryptor.TryGetColor(ColorsNames.ButtonSecondary, ref secondaryColor);
            colorsDescryptor.TryGetColor(ColorsNames.ButtonSecondaryText, ref secondaryTextColor);
            colorsDescryptor.TryGetColor(ColorsNames.ActionsBody, ref bodyColor);
            colorsDescryptor.TryGetColor(ColorsNames.ActionsPaper, ref paperColor);

            // The theme is applied once, after all six fields have been read, rather than once per
            // color.
            new Customizator(this).ApplyColors();
        }

        /// <summary>
        /// Returns whether the field changed, comparing color values; setting the same color again
        /// costs nothing.
        /// </summary>
        private bool SetColor(ref Color target, Color value)
        {
            if (target != value)
            {
                target = value;
                new Customizator(this).ApplyColors();
                return true;
            }

            return false;
        }
    }
}
