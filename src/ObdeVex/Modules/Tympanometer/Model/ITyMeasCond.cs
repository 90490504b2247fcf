/*
 * Sweep settings for a tympanometry run: sweep speed, record mode and probe frequency.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface ITyMeasCond
    {
        Int16 SweepSpeed
        {
            get;
        }

        Int16 RecordMode
        {
            get;
        }

        Int16 ProbeFreq
        {
            get;
        }
    }
}
