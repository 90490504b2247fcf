// Part of the Xceed.Wpf.Toolkit stand-in (the Extended WPF Toolkit is not served here), written from its callers.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// One property of the object a <see cref="PropertyGrid"/> shows. Editors bind to <see cref="Value"/>;
    /// a new value is converted to the property's type (a colour typed as text, a number) and written to
    /// the object, then read back, so <see cref="Value"/> shows what the object kept.
    /// </summary>
    public class PropertyItem : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(PropertyItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private bool reading;

        public PropertyItem(object instance, PropertyDescriptor propertyDescriptor)
        {
            Instance = instance;
            PropertyDescriptor = propertyDescriptor;
            ReadValue();
        }

        /// <summary>Raised after a value was written to the object.</summary>
        public event EventHandler ValueChanged;

        public string DisplayName => PropertyDescriptor.DisplayName;

        public object Instance { get; }

        public bool IsReadOnly => PropertyDescriptor.IsReadOnly;

        public PropertyDescriptor PropertyDescriptor { get; }

        public Type PropertyType => PropertyDescriptor.PropertyType;

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (PropertyItem)d;
            if (item.reading || item.IsReadOnly)
            {
                return;
            }

            try
            {
                item.PropertyDescriptor.SetValue(item.Instance, item.Convert(e.NewValue));
                item.ValueChanged?.Invoke(item, EventArgs.Empty);
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException)
            {
                // Text the property's type cannot take leaves the object as it was.
            }

            item.ReadValue();
        }

        private object Convert(object value)
        {
            if (value == null || PropertyType.IsInstanceOfType(value))
            {
                return value;
            }

            if (value is string text && PropertyDescriptor.Converter.CanConvertFrom(typeof(string)))
            {
                return PropertyDescriptor.Converter.ConvertFrom(null, CultureInfo.CurrentCulture, text);
            }

            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(PropertyType) ?? PropertyType, CultureInfo.CurrentCulture);
        }

        private void ReadValue()
        {
            reading = true;
            try
            {
                Value = PropertyDescriptor.GetValue(Instance);
            }
            finally
            {
                reading = false;
            }
        }
    }
}
