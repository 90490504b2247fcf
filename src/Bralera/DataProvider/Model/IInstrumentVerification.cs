/*
 * Describes one recorded instrument verification: its result, the computer name, the instrument's
 * serial number and type, a comment, and an optional examiner guid. ExaminerName and CreateDate
 * are get-only, so callers cannot set them through this interface.
 */
using System;
using Obdevex.Hardware.Shared.Contracts;
using Bralera.Audiometry.StaticData;

namespace Bralera.DataProvider.Model
{
    public interface IInstrumentVerification
    {
        int Id { get; set; }
        InstrumentVerificationResult InstrumentVerificationResult { get; set; }
        string ComputerName { get; set; }
        string SerialNumber { get; set; }
        InstrumentType InstrumentType { get; set; }
        string Comment { get; set; }
        Guid? ExaminerGuid { get; set; }
        string ExaminerName { get; }
        DateTime CreateDate { get; }
    }
}
