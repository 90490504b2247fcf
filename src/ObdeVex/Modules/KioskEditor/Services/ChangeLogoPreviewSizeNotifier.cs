/*
 * Holds the main logo's preview height and width, and raises SizeChanged with the changed
 * property's name only when a setter receives a value different from the stored one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class ChangeLogoPreviewSizeNotifier
    {
        private double mainLogoHeight;
        private double mainLogoWidth;

        public double MainLogoHeight
        {
            get => mainLogoHeight;
            set => SetProperty(ref mainLogoHeight, value);
        }

        public double MainLogoWidth
        {
            get => mainLogoWidth;
            set => SetProperty(ref mainLogoWidth, value);
        }

        public event PropertyChangedEventHandler SizeChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals compares the boxed values, so setting the same size again raises
            // nothing, and NaN counts as equal to NaN here.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            SizeChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
