/*
 * Declares a password validator that takes a password and its confirmation and returns a
 * ValidationResult.
 */
namespace Bralera.DataProvider.Validators
{
    public interface IUserPasswordValidator
    {
        ValidationResult ValidatePassword(string password, string passwordConfirmation);
    }
}
