/*
 * Unit descriptor for compliance values: two short arguments and a float divisor.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface IComplUnit
    {
        Int16 ArgUnit1
        {
            get;
        }

        Int16 ArgUnit2
        {
            get;
        }

        Single Divisor
        {
            get;
        }
    }
}
