/*
 * Validates a bound decibel value for WPF. Null or non-numeric values fail with one message,
 * numeric values outside -10 to 120 fail with the range message, and the rest pass.
 */
using ObdeVex.Common.Tools;
using System;
using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Validation
{
    public class DeciblesInRangeValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value != null && Utils.IsNumericType(value.GetType()))
            {
                if (Convert.ToDouble(value).Between(-10, 120, true))
                {
                    return ValidationResult.ValidResult;
                }
                return new ValidationResult(false, "Decibels out of range <-10;120>");
            }
            return new ValidationResult(false, "value is not numeric");
        }
    }
}
