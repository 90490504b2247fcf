/*
 * Accumulates validation errors: any appended error marks the result invalid, and Errors joins all
 * the messages with Environment.NewLine.
 */
using System;
using System.Collections.Generic;

namespace Bralera.DataProvider.Validators
{
    public class ValidationResult
    {
        public bool IsValid { get; private set; }

        public string Errors => string.Join(Environment.NewLine, errors);

        private readonly List<string> errors = new List<string>();

        /// <summary>
        /// Only this factory starts a result as valid; a result made with new starts invalid and
        /// has no errors.
        /// </summary>
        public static ValidationResult CreateValidResult()
        {
            return new ValidationResult {IsValid = true};
        }

        public void AppendError(string errorMessage)
        {
            IsValid = false;
            errors.Add(errorMessage);
        }
    }
}
