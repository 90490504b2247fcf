/*
 * Holds the single current ApplicationDescryptor and raises ApplicationDescryptorChanged when a
 * different instance is assigned. DynamicThemeColorsService listens to this event to reload its
 * colors.
 */
using System;
using ObdeVex.Kiosk.Model.ApplicationDefinition;

namespace ObdeVex.Kiosk.Model.Services
{
    public class AppDescryptorService : IAppDescryptorService
    {
        private ApplicationDescryptor applicationDescryptor;

        public event EventHandler ApplicationDescryptorChanged;

        public ApplicationDescryptor ApplicationDescryptor
        {
            get => applicationDescryptor;
            set
            {
                // This is a reference comparison: assigning the same instance again raises no
                // event, even if its contents have changed. Assigning null does raise the event.
                if (value != applicationDescryptor)
                {
                    applicationDescryptor = value;
                    ApplicationDescryptorChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
