using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ObdeVex.Common.Tools
{
    /// <summary>
    ///     Used as a column header and value boolean pair for the column visibility menu
    /// </summary>
    public class StringKeyBooleanValuePair : INotifyPropertyChanged, ICloneable
    {
        string key;
        bool val;

        public StringKeyBooleanValuePair(string key, bool value)
        {
            this.key = key;
            val = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
            get => key;

            set => SetProperty(ref key, value);
        }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public bool Value
        {
            get => val;

            set => SetProperty(ref val, value);
        }

        /// <summary>
        /// Shallow copy. The clone also carries over the current PropertyChanged subscribers,
        /// because the event's delegate field is copied with the other fields.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Unlike FilteredHeader.SetProperty, this raises PropertyChanged even when the value has
        /// not changed, and it always returns true.
        /// </summary>
        bool SetProperty<T>(ref T target, T value, [CallerMemberName] string propertyName = "")
        {
            target = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
