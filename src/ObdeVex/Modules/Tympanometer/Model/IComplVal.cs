/*
 * A raw two-part value, used for both compliance and gradient.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface IComplVal
    {
        Int16 Arg1
        {
            get;
        }

        Int16 Arg2
        {
            get;
        }
    }
}
