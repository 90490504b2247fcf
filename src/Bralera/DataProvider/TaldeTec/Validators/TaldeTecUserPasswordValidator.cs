/*
 * Checks a password and its confirmation, running every check and collecting all failures in one
 * result rather than stopping at the first.
 */
using System.Linq;
using ObdeVex.ErrorMessages.Properties;
using Bralera.DataProvider.Validators;

namespace Bralera.DataProvider.TaldeTec.Validators
{
    public class TaldeTecUserPasswordValidator : IUserPasswordValidator
    {
        private const int minimumPasswordLength = 8;
        private const int maximumPasswordLength = 16;

        public ValidationResult ValidatePassword(string password, string passwordConfirmation)
        {
            var validationResult = ValidationResult.CreateValidResult();

            // A null password throws here. Only ASCII Latin letters and digits are accepted.
            if (!password.All(c => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')))
            {
                validationResult.AppendError(Resources.Password_must_contain_only_latin_letters_and_digit);
            }

            if (password != passwordConfirmation)
            {
                validationResult.AppendError(Resources.Password_and_password_confirmation_do_not_match);
            }

            // Lengths 8 to 16 inclusive pass; for example, a matching "abc" gives only this error,
            // and an empty password passes the character check since All is true for no
            // characters.
            if (password.Length < minimumPasswordLength
                || password.Length > maximumPasswordLength)
            {
                validationResult.AppendError(Resources.Password_length_must_be_between_8_and_16_characters);
            }

            return validationResult;
        }
    }
}
