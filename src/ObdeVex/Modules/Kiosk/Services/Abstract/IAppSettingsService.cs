/*
 * Application settings for reset time and PIN use, with explicit saving and a change notification.
 */
using System;

namespace ObdeVex.Modules.Kiosk.Services.Abstract
{
    public interface IAppSettingsService
    {
        short ResetTime { get; set; }
        bool IsPinSettingsChangingSecured { get; set; }
        bool PinInSettings { get; set; }
        bool PinInPDF { get; set; }
        event EventHandler AppSettingsChanged;
        void Save();
    }
}
