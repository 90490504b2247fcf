/*
 * Pushes six colors from the current application descriptor into the attached UserControl's own
 * resource dictionary, under Material Design brush keys, so the control's styles draw with the
 * template's colors. OnSet applies the colors once and then subscribes to the service's change
 * event, so every later descriptor change re-applies them. OnUnset removes that subscription.
 * AppDescryptorService must be assigned before OnSet runs, because both hooks dereference it
 * directly.
 */
using ObdeVex.Common.Tools.WPF;
using System.Windows.Controls;
using ObdeVex.I18nResources.Properties;
using System;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Modules.Common.Enums;
using System.Windows.Media;

namespace ObdeVex.Modules.Kiosk.Behaviors
{
    public class GetTemplateColorBehavior : BehaviorBase<UserControl>
    {
        /// <summary>
        /// Resource keys written into the control's local Resources; an entry here takes precedence
        /// over a same-named resource higher in the tree for lookups made from inside this control.
        /// </summary>
        string materialDesignBodyResourceName = "MaterialDesignBody";
        string materialDesignPaperResourceName = "MaterialDesignPaper";
        string primaryHueMidBrushResourceName = "PrimaryHueMidBrush";
        string primaryHueMidForegroundBrushResourceName = "PrimaryHueMidForegroundBrush";
        string secondaryAccentBrushResourceName = "SecondaryAccentBrush";
        string secondaryAccentForegroundBrushResourceName = "SecondaryAccentForegroundBrush";

        public IAppDescryptorService AppDescryptorService { get; set; }
        protected override void OnSet()
        {
            UpdateColorsFromDescryptor();
            AppDescryptorService.ApplicationDescryptorChanged += AppDescryptorService_ApplicationDescryptorChanged;
        }

        protected override void OnUnset()
        {
            AppDescryptorService.ApplicationDescryptorChanged -= AppDescryptorService_ApplicationDescryptorChanged;
        }

        private void AppDescryptorService_ApplicationDescryptorChanged(object sender, EventArgs e)
        {
            UpdateColorsFromDescryptor();
        }

        void UpdateColorsFromDescryptor()
        {
            // With no descriptor loaded, the method returns and leaves the brushes from any
            // earlier call in place.
            if (AppDescryptorService.ApplicationDescryptor == null)
                return;

            ApplicationDescryptor descryptor = AppDescryptorService.ApplicationDescryptor;

            // The boolean results are ignored, so each brush below is built from whatever the out
            // variable holds after its call.
            descryptor.ColorsDescryptor.TryGetColor(ColorsNames.HeaderContent, out Color headerContent);
            descryptor.ColorsDescryptor.TryGetColor(ColorsNames.HeaderBackground, out Color headerBackground);
            descryptor.ColorsDescryptor.TryGetColor(ColorsNames.BannerContent, out Color bannerContent);
            descryptor.ColorsDescryptor.TryGetColor(ColorsNames.BannerBackground, out Color bannerBackground);
            descryptor.ColorsDescryptor.TryGetColor(ColorsNames.InnerSlideBackground, out Color innerSlideBackground);
            descryptor.ColorsDescryptor.TryGetColor(ColorsNames.InnerSlideBorder, out Color innerSlideBorder);

            // The mapping is header to the secondary accent, banner to the primary hue, and inner
            // slide to paper (background) and body (border). Each call stores new brush objects,
            // replacing the previous entries.
            AssociatedObject.Resources[materialDesignBodyResourceName] = new SolidColorBrush(innerSlideBorder);
            AssociatedObject.Resources[materialDesignPaperResourceName] = new SolidColorBrush(innerSlideBackground);
            AssociatedObject.Resources[primaryHueMidBrushResourceName] = new SolidColorBrush(bannerBackground);
            AssociatedObject.Resources[primaryHueMidForegroundBrushResourceName] = new SolidColorBrush(bannerContent);
            AssociatedObject.Resources[secondaryAccentBrushResourceName] = new SolidColorBrush(headerBackground);
            AssociatedObject.Resources[secondaryAccentForegroundBrushResourceName] = new SolidColorBrush(headerContent);
        }
    }
}
