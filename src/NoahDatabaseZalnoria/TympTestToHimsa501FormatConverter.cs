using Bralera.Common.Logging;
using ObdeVex.Domain;
using ObdeVex.Modules.Tympanometer.Model;
using NoahDatabaseNextIa.HimsaDataFormats.Admittance.Format501;
using System.Linq;

namespace NoahDatabaseZalnoria
{
    /// <summary>
    /// Converts one ear of a tympanometer record to the HIMSA admittance standard (format 501) that
    /// other Noah modules read.
    /// </summary>
    public class TympTestToHimsa501FormatConverter
    {
        private readonly ILogger logger;

        public TympTestToHimsa501FormatConverter(ILogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// The ear's tympanogram: probe tone, peak, ear canal volume, type and the valid points of
        /// its curve, compliances in the unit of the curve. Null, and logged, when the record holds
        /// no test of that ear.
        /// </summary>
        public AcousticImmittanceAssessment Convert(TympFile tympFile, Ear ear)
        {
            ImpedanceSession session = ear == Ear.Left ? tympFile.left : tympFile.right;
            TympTest test = session?.tympTest;
            if (test == null)
            {
                logger.Log(LogType.Info, $"The tympanometer record holds no test of the {ear} ear.");
                return null;
            }

            IComplUnit unit = (IComplUnit)test.complCrv?.complUnit ?? test.maxCompl?.unit;
            AcousticImmittanceAssessment assessment = new AcousticImmittanceAssessment();
            Tympanogram_Type tympanogram = assessment.Tympanogram;
            tympanogram.Ear = ear == Ear.Left ? EarSide_Type.Left : EarSide_Type.Right;
            tympanogram.ProbeFrequency = test.measCond?.probeFreq ?? 0;
            tympanogram.ComplianceUnit = unit?.ToString();
            tympanogram.PeakPressure = test.pressure;
            tympanogram.PeakCompliance = Value(test.maxCompl);
            tympanogram.EarCanalVolume = Value(test.canalVolume);
            tympanogram.TympanogramType = test.ResultString;
            if (test.complCrv?.complPoints != null)
            {
                tympanogram.Points.AddRange(test.complCrv.complPoints
                    .Where(p => p != null && p.IsValid)
                    .Select(p => new TympanogramPoint_Type { Pressure = p.Pressure, Compliance = Scaled(p.compliance.Arg1, test.complCrv.complUnit) }));
            }

            return assessment;
        }

        private static decimal? Value(Compliance compliance)
        {
            return compliance?.val == null ? (decimal?)null : Scaled(compliance.val.Arg1, compliance.unit);
        }

        private static decimal Scaled(short raw, IComplUnit unit)
        {
            return unit == null ? raw : raw / (decimal)unit.Divisor;
        }
    }
}
