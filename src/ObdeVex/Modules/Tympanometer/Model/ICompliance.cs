/*
 * A compliance reading: its raw value, its unit, and a single-precision Value.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface ICompliance
    {
        IComplVal ComplVal
        {
            get;
        }

        IComplUnit ComplUnit
        {
            get;
        }

        Single Value
        {
            get;
        }
    }
}
