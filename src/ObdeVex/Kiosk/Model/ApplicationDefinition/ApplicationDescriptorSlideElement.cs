/*
 * Base class whose only member is a single SlideElement held in PresetSettingsDescryptor;
 * ApplicationDescryptorDetails derives from it.
 */
namespace ObdeVex.Kiosk.Model.ApplicationDefinition
{
    public class ApplicationDescriptorSlideElement
    {
        public SlideElement PresetSettingsDescryptor { get; set; }
    }
}
