/*
 * Property name for an Audiogram slide; passed to SetPropertyValue, the member name becomes the
 * dictionary key.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum AudiogramProperties
    {
        ButtonForwardText
    }
}
