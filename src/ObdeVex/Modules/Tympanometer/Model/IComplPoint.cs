/*
 * One curve sample: a pressure, its compliance value and a validity flag.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface IComplPoint
    {
        Int16 Pressure
        {
            get;
        }

        IComplVal Compliance
        {
            get;
        }

        bool IsValid
        {
            get;
        }
    }
}
