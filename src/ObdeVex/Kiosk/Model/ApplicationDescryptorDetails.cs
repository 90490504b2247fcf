/*
 * Adds a display name and raw icon bytes to the preset-element base class.
 */
using ObdeVex.Kiosk.Model.ApplicationDefinition;

namespace ObdeVex.Kiosk.Model
{
    public class ApplicationDescryptorDetails : ApplicationDescriptorSlideElement
    {
        public string FriendlyName { get; set; }

        public byte[] IconBitmapData { get; set; }
    }
}
