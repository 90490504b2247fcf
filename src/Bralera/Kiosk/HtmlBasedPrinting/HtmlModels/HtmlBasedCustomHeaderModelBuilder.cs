/*
 * Builds an HtmlBasedCustomHeaderModel from a main text, an additional text and a logo path set
 * through chained calls. Build shows the header when any of the three is non-blank. Only then does
 * it copy the values and read the logo file to decide the logo's orientation. When all three are
 * blank, the model has ShowHeaders false, null texts and IsHorizontalLogo false.
 */
using System.Drawing;
using System.IO;

namespace Bralera.Kiosk.HtmlBasedPrinting.HtmlModels
{
    public class HtmlBasedCustomHeaderModelBuilder
    {
        private string additionalText;
        private string mainText;
        private string logoPath;
        
        public HtmlBasedCustomHeaderModelBuilder WithHeaderAdditionalText(string additionalText)
        {
            this.additionalText = additionalText;
            return this;
        }

        public HtmlBasedCustomHeaderModelBuilder WithHeaderMainText(string mainText)
        {
            this.mainText = mainText;
            return this;
        }

        public HtmlBasedCustomHeaderModelBuilder WithLogoPath(string logoPath)
        {
            this.logoPath = logoPath;
            return this;
        }

        public HtmlBasedCustomHeaderModel Build()
        {
            var htmlBasedCustomHeaderModel = new HtmlBasedCustomHeaderModel();

            // Whitespace-only values count as blank here, yet a shown header copies every value as
            // given; for example, a blank main text next to a logo is passed on unchanged.
            htmlBasedCustomHeaderModel.ShowHeaders = !string.IsNullOrWhiteSpace(logoPath)
                                                     || !string.IsNullOrWhiteSpace(mainText) || !string.IsNullOrWhiteSpace(additionalText);

            if (htmlBasedCustomHeaderModel.ShowHeaders)
            {
                htmlBasedCustomHeaderModel.HeaderMainText = mainText;
                htmlBasedCustomHeaderModel.HeaderAdditionalText = additionalText;
                htmlBasedCustomHeaderModel.LogoPath = logoPath;
                htmlBasedCustomHeaderModel.IsHorizontalLogo = CheckLogoHorizontalOrientation();
            }

            return htmlBasedCustomHeaderModel;
        }

        private bool CheckLogoHorizontalOrientation()
        {
            var result = true;      // default to true

            if (!string.IsNullOrWhiteSpace(logoPath) && File.Exists(logoPath))
            {
                // The image is loaded just to read its size and disposed at once: GDI+ keeps the file
                // locked while it lives, and the kiosk deletes the logo file after the report is made.
                using (var image = Image.FromFile(logoPath))
                {
                    // Only a strictly wider image counts as horizontal: 300x100 gives true, while
                    // a square 100x100 gives false. If the file is not a readable image,
                    // Image.FromFile throws out of Build.
                    result = image.Width > image.Height;
                }
            }

            return result;
        }
    }
}
