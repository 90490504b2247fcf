/*
 * A single reflex measurement: a settable curve, result code and stimulus conditions. It also has
 * a change flag, a Y range, whether the test was performed, and ipsi- or contralateral type.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface IReflexTest
    {
        IReflexCrv ReflexCrv
        {
            get;
            set;
        }

        short Result
        {
            get;
            set;
        }

        IImpMeasCond ImpMeasCond
        {
            get;
            set;
        }

        bool HasChanged { get; }

        double YMin { get; }

        double YMax { get; }

        bool ReflexTestWasPerformed { get; }

        ReflexType Type { get; }
    }
}
