/*
 * A tympanometry file: a left and a right ear impedance session plus a record summary.
 */
using System;
using System.Runtime.InteropServices;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Guid("7EA94607-95A5-45b6-A360-4B961F91C4F9")]
    public interface ITympFile
    {
        IImpedanceSession Left
        {
            get;
        }

        RecordSummary RecordSummary
        {
            get;
        }

        IImpedanceSession Right
        {
            get;
        }
    }
}
