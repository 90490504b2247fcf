/*
 * The most derived descriptor class: it adds colors, images and an ordered list of slide elements
 * to the inherited name, icon and preset element.
 */
using System.Collections.Generic;

namespace ObdeVex.Kiosk.Model.ApplicationDefinition
{
    public class ApplicationDescryptor : ApplicationDescryptorDetails
    {
        public ColorsDescryptor ColorsDescryptor { get; set; }

        public ImagesDescryptor ImageDescryptor { get; set; }

        public IList<SlideElement> ViewsOrder { get; set; }
    }
}
