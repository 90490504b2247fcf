using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    /// <summary>
    /// Any reflex test has syntax:
    /// reflexTest_SignalLevel_Frequency_Pressure_[ProbeFrequency]_SignalType_SignalOutput_TestType
    /// </summary>
    public interface IImpMeasCond
    {
        Int16 SignalLevel
        {
            get;
        }

        Int16 Frequency
        {
            get;
        }

        Int16 Pressure
        {
            get;
        }

        Int16 ProbeFreq
        {
            get;
        }

        /// <summary>
        /// Hexadecimal 0x0000 -> 0xffff
        /// 0 contiguous or 1 interrupted (pulsed)
        /// </summary>
        Int16 SignalType
        {
            get;
        }

        /// <summary>
        /// 'left'(0), 'right'(1), binaural(2)
        /// </summary>
        Int16 SignalOutput
        {
            get;
        }

        Int16 TestType
        {
            get;
        }

        /// <summary>
        /// The only settable member, so the canal volume can be assigned after the other
        /// conditions.
        /// </summary>
        ICompliance CanalVol
        {
            get;
            set;
        }
    }
}
