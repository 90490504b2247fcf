/*
 * Markup extension that supplies the values of an enum type, for example as an items source in
 * XAML. The setter accepts an enum type or a nullable enum type and rejects anything else. For a
 * nullable enum, ProvideValue returns an array one longer than the value list, with the values
 * shifted right by one.
 */
using System;
using System.Windows.Markup;

namespace ObdeVex.Common.Tools.WPF
{
    public class EnumBindingSourceExtension : MarkupExtension
    {
        private Type enumType;

        public EnumBindingSourceExtension()
        { }

        public EnumBindingSourceExtension(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType
        {
            get
            {
                return enumType;
            }

            set
            {
                // Assigning the same type again skips validation; null is allowed here, but
                // ProvideValue then throws.
                if (value != enumType)
                {
                    if (null != value)
                    {
                        // GetUnderlyingType returns null for a non-nullable type, so the type
                        // itself is checked: int? is rejected, while a nullable enum is accepted.
                        if (!(Nullable.GetUnderlyingType(value) ?? value).IsEnum)
                        {
                            throw new ArgumentException("Type must be for an Enum.");
                        }
                    }

                    enumType = value;
                }
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (null == enumType)
            {
                throw new InvalidOperationException("The EnumType must be specified.");
            }

            Type actualEnumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
            Array enumValues = Enum.GetValues(actualEnumType);

            // Needed so an empty string to entry in the Tag
            Array newEnumValue = Array.CreateInstance(actualEnumType, enumValues.Length + 1);
            // Values start at index 1; slot 0 keeps the array's default element, which is the
            // enum's zero value.
            enumValues.CopyTo(newEnumValue, 1);

            return actualEnumType == enumType
                ? enumValues
                : newEnumValue;
        }
    }
}
