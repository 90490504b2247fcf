/*
 * Header text, logo path and display flags, filled by HtmlBasedCustomHeaderModelBuilder only when
 * ShowHeaders is true.
 */
namespace Bralera.Kiosk.HtmlBasedPrinting
{
    public class HtmlBasedCustomHeaderModel
    {
        public string HeaderAdditionalText { get; set; }
        public string HeaderMainText { get; set; }
        public bool IsHorizontalLogo { get; set; }
        public string LogoPath { get; set; }
        public bool ShowHeaders { get; set; }
    }
}
