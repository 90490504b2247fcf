// Stand-in for the SELDAVEX in-house hardware library (not served here), written from its callers
// (part 026, SeldavexHardwareTeslaAPI).

namespace Seldavex.Common.HardwareTools.Handlers
{
    /// <summary>
    /// A USB product id.
    /// </summary>
    public class ProductIdHandler
    {
        private readonly int productId;

        public ProductIdHandler(int productId)
        {
            this.productId = productId;
        }

        public static explicit operator int(ProductIdHandler handler) => handler.productId;
    }
}
