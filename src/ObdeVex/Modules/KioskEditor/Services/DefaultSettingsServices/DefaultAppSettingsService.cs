/*
 * Provides fixed, in-memory application settings: both PIN flags start true, and the reset time
 * comes from the resolver. Save keeps nothing, and nothing in this class raises
 * AppSettingsChanged.
 */
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using System;

namespace ObdeVex.Modules.KioskEditor.Services.DefaultSettingsServices
{
    public class DefaultAppSettingsService : IAppSettingsService
    {
        public bool IsPinSettingsChangingSecured { get; set; }

        public bool PinInPDF { get; set; } = true;

        public bool PinInSettings { get; set; } = true;

        /// <summary>
        /// Reset time resolved from the 30-second option.
        /// </summary>
        public short ResetTime { get; set; } = ResetTimeResolver.Resolve(Modules.Kiosk.Enums.ResetTimeOption.ThirtySeconds);

        public event EventHandler AppSettingsChanged;

        public void Save() { }
    }
}
