/*
 * A tree node for a slide: a SlideType string, child elements and string-valued properties, with
 * both collections starting empty.
 */
using System.Collections.Generic;

namespace ObdeVex.Kiosk.Model
{
    public class SlideElement
    {
        public string SlideType { get; set; }

        public List<SlideElement> Children { get; set; } = new List<SlideElement>();

        public Dictionary<string, string> Properties { get; set; } =
            new Dictionary<string, string>();
    }
}
