/*
 * Groups the indicator records for one test, linking to that test by TestGuid and to at most one
 * indicator of each of six kinds. Each link is a navigation property paired with a GUID key; the
 * test links back through TaldeTecTest.IndicatorsProxy and each indicator through
 * TaldeTecIndicatorObject.
 */
using System;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "indicator-proxy", "Indicators proxies", true)]
    public class TaldeTecIndicatorsProxy : TaldeTecObject
    {
        public virtual TaldeTecTest TaldeTecTest { get; set; }
        /// <summary>
        /// Non-nullable, so every proxy names a test, while each indicator key is nullable and may
        /// be left unset.
        /// </summary>
        public Guid TestGuid { get; set; }
        public virtual TaldeTecHseIndicator TaldeTecHseIndicator { get; set; }
        public Guid? HseIndicatorGuid { get; set; }
        public virtual TaldeTecFireServiceIndicator TaldeTecFireServiceIndicator { get; set; }
        public Guid? FireServiceIndicatorGuid { get; set; }
        public virtual TaldeTecNihlIndicator TaldeTecNihlIndicator { get; set; }
        public Guid? NihlIndicatorGuid { get; set; }
        public virtual TaldeTecPhlIndicator TaldeTecPhlIndicator { get; set; }
        public Guid? PhlIndicatorGuid { get; set; }
        public virtual TaldeTecPtaIndicator TaldeTecPtaIndicator { get; set; }
        public Guid? PtaIndicatorGuid { get; set; }
        public virtual TaldeTecPulheemsIndicator TaldeTecPulheemsIndicator { get; set; }
        public Guid? PulheemsIndicatorGuid { get; set; }
    }
}
