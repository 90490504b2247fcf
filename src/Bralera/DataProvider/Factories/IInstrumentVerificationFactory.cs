/*
 * Creates an instrument verification record from a result, a computer name, a serial number, an
 * instrument type, a comment and an optional examiner Guid.
 */
using Bralera.Audiometry.StaticData;
using Bralera.DataProvider.Model;
using Obdevex.Hardware.Shared.Contracts;
using System;

namespace Bralera.DataProvider.Factories
{
    public interface IInstrumentVerificationFactory
    {
        IInstrumentVerification CreateInstrumentVerification(InstrumentVerificationResult instrumentVerificationResult, string computerName, string serialNumber, InstrumentType instrumentType, string comment, Guid? examinerGuid);
    }
}
