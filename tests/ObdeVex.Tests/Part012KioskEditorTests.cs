using System;
using System.Configuration;
using System.Reflection;
using ObdeVex.Modules.KioskEditor.Services;
using ObdeVex.Modules.KioskEditor.ViewModels;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The kiosk editor (012). Its slide view models, property grids, colours and definition files carry
    /// WPF types (ImageSource, Color), which do not load under Mono; what runs here is the logic beside them.
    /// </summary>
    public class Part012KioskEditorTests
    {
        /// <summary>The editor's settings and the preview settings service's constructor are internal: the module builds them.</summary>
        private static ApplicationSettingsBase NewEditorSettings()
        {
            Type settingsType = typeof(SlidePreviewSettingsService).Assembly.GetType("ObdeVex.Modules.KioskEditor.Properties.Settings");
            return (ApplicationSettingsBase)Activator.CreateInstance(settingsType);
        }

        [Fact]
        public void PreviewResolutionIsKeptOnlyWhenSaved()
        {
            ApplicationSettingsBase settings = NewEditorSettings();
            var service = (SlidePreviewSettingsService)Activator.CreateInstance(typeof(SlidePreviewSettingsService),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { settings }, null);
            try
            {
                int changes = 0;
                service.SettingsChanged += (s, e) => changes++;

                var popup = new SlidePreviewSettingsViewModel(service);
                Assert.Equal(new uint[] { 1920, 1080, 100 }, new[] { popup.ResolutionX, popup.ResolutionY, popup.Scale });
                popup.ResolutionX = 800;
                popup.CancelCommand.Execute(null);
                Assert.Equal(1920u, service.ResolutionX);
                Assert.Equal(0, changes);

                popup = new SlidePreviewSettingsViewModel(service);
                bool closed = false;
                popup.PopupClosing += (s, e) => closed = true;
                popup.ResolutionX = 1024;
                popup.ResolutionY = 768;
                popup.Scale = 50;
                popup.SaveCommand.Execute(null);

                Assert.True(closed);
                Assert.Equal(1, changes);
                ApplicationSettingsBase nextStart = NewEditorSettings();
                Assert.Equal(new object[] { 1024u, 768u, 50u },
                    new[] { nextStart["TargetMachineResolutionX"], nextStart["TargetMachineResolutionY"], nextStart["TargetMachineScale"] });
            }
            finally
            {
                settings.Reset();
            }
        }
    }
}
