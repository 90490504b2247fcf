/*
 * Stores one test's raw byte data with its public data, settings, pathology info, ear side, status
 * and time. It links to its session, pre-screen and indicators proxy, each by a navigation
 * property and a nullable GUID.
 */
using System;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "test", "Tests", true)]
    public class TaldeTecTest : TaldeTecObject, ITest
    {
        public byte[] Data { get; set; }
        /// <summary>
        /// EarSideId and StatusId are plain integers here, not enum types.
        /// </summary>
        public int EarSideId { get; set; }
        public virtual TaldeTecIndicatorsProxy IndicatorsProxy { get; set; }
        public Guid? IndicatorsProxyGuid { get; set; }
        public string Name { get; set; }
        public string PathologyInfo { get; set; }
        public string PublicData { get; set; }
        public virtual TaldeTecSession Session { get; set; }
        public Guid? SessionGuid { get; set; }
        public string Settings { get; set; }
        public int StatusId { get; set; }
        public DateTime? TimeOfTest { get; set; }
        public virtual TaldeTecPreScreen PreScreen { get; set; }
        public Guid? PreScreenGuid { get; set; }
    }
}
