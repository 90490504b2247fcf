/*
 * Constant string keys for the properties of a custom input; being const, they can label switch
 * cases.
 */
namespace ObdeVex.Kiosk.Model.ApplicationDefinition
{
    public class CustomInputsProperties
    {
        public const string DisplayName = "DisplayName";
        public const string HelpMessage = "HelpMessage";
        public const string Guid = "Guid";
        public const string ConfirmText = "ConfirmText";
    }
}
