/*
 * One reflex sample: a time value and the compliance at that time.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface IReflexPoint
    {
        Int16 Time
        {
            get;
        }

        IComplVal Compliance
        {
            get;
        }
    }
}
