/*
 * Property names for the patient form slide, including the PatientInputs entry alongside the
 * header and text keys.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum PatientFormProperties
    {
        ButtonText,
        HeaderLeftText,
        HeaderMiddleText,
        HeaderLogo,
        MainText,
        PatientInputs
    }
}
