/*
 * A read-only view of one tympanometry test. It holds the format version, compliance curve,
 * maximum compliance, canal volume, gradient, pressure, ResFreq, sweep conditions and the list of
 * reflex tests. Result is the only settable member and is nullable, so a test may carry no
 * classification at all. Peak pairs a pressure with the compliance found there.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface ITympTest
    {
        DataFormatVersionInfo VersionInfo { get; }

        IComplCrv ComplCrv
        {
            get;
        }

        ICompliance MaxCompl
        {
            get;
        }

        ICompliance CanalVolume
        {
            get;
        }

        IGradient Gradient
        {
            get;
        }

        Int16 Pressure
        {
            get;
        }

        Int16 ResFreq
        {
            get;
        }

        TympTestResult? Result
        {
            get;
            set;
        }

        ITyMeasCond MeasCond
        {
            get;
        }

        bool TestIsValid
        {
            get;
        }

        bool HasChanged
        {
            get;
        }

        IList<IReflexTest> ReflexTests
        {
            get;
        }

        Tuple<Int16,ICompliance> Peak
        {
            get;
        }
    }
}
