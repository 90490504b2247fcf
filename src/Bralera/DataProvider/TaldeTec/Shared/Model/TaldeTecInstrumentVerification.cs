/*
 * Records one instrument verification: its result, the instrument type and serial number, the
 * computer it ran on, a comment and the examiner who did it.
 */
using System;
using Bralera.Audiometry.StaticData;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.Model;
using Obdevex.Hardware.Shared.Contracts;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "instrument-verification", "Instrument verifications", true)]
    public class TaldeTecInstrumentVerification : TaldeTecObject, IInstrumentVerification
    {
        public InstrumentVerificationResult InstrumentVerificationResult { get; set; }
        public string ComputerName { get; set; }
        public string SerialNumber { get; set; }
        public InstrumentType InstrumentType { get; set; }
        public string Comment { get; set; }
        public virtual TaldeTecExaminer Examiner { get; set; }
        public Guid? ExaminerGuid { get; set; }
        /// <summary>
        /// Reads through the Examiner navigation, so it is null whenever Examiner is null, even if
        /// ExaminerGuid is set.
        /// </summary>
        public string ExaminerName => Examiner?.Name;
    }
}
