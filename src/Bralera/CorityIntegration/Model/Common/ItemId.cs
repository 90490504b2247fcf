/*
 * A reference holding only an int id, which defaults to 0.
 */
namespace Bralera.CorityIntegration.Model.Common
{
    public class ItemId
    {
        public int id { get; set; }
    }
}
