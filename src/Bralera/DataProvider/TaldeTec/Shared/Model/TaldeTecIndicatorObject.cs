/*
 * Base for indicator records, adding the required link back to their grouping indicators proxy.
 */
namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    public abstract class TaldeTecIndicatorObject : TaldeTecObject
    {
        public virtual TaldeTecIndicatorsProxy TaldeTecIndicatorsProxy { get; set; }
        public System.Guid IndicatorsProxyGuid { get; set; }
    }
}
