/*
 * Contract for the shared current descriptor and its change notification, injected into
 * ImageSourceGallery and DynamicThemeColorsService.
 */
using System;
using ObdeVex.Kiosk.Model.ApplicationDefinition;

namespace ObdeVex.Kiosk.Model.Services
{
    public interface IAppDescryptorService
    {
        ApplicationDescryptor ApplicationDescryptor { get; set; }

        event EventHandler ApplicationDescryptorChanged;
    }
}
