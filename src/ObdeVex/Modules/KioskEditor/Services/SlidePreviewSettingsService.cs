/*
 * Exposes the preview's target resolution and scale, stored in the module's Settings. The internal
 * setters write straight into the settings object without persisting or notifying. Callers set the
 * values and then call Save, which persists them and raises SettingsChanged so that listeners
 * re-read them.
 */
using ObdeVex.Modules.KioskEditor.Properties;
using System;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class SlidePreviewSettingsService
    {
        private readonly Settings settings;

        internal SlidePreviewSettingsService(Settings settings)
        {
            this.settings = settings;
        }

        public uint ResolutionX
        {
            get => settings.TargetMachineResolutionX;
            internal set => settings.TargetMachineResolutionX = value;
        }

        public uint ResolutionY { get => settings.TargetMachineResolutionY; internal set => settings.TargetMachineResolutionY = value; }

        public uint ScalePercentage { get => settings.TargetMachineScale; internal set => settings.TargetMachineScale = value; }

        public event EventHandler SettingsChanged;

        internal void Save()
        {
            settings.Save();
            // The event is raised after settings.Save, so handlers read the values that have just
            // been stored.
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
