/*
 * Holds images as Base64 strings by key; unlike SlideElement's dictionaries, ImageData has no
 * default instance.
 */
using System.Collections.Generic;

namespace ObdeVex.Kiosk.Model
{
    public class ImagesDescryptor
    {
        public Dictionary<string, string> ImageData { get; set; }
    }
}
