/*
 * A reference pairing an int id with a description; id defaults to 0.
 */
namespace Bralera.CorityIntegration.Model.Common
{
    public class DescribedItemId
    {
        public string description { get; set; }
        public int id { get; set; }
    }
}
