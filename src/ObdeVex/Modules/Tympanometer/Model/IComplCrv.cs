/*
 * A read-only compliance curve: an array of points plus the unit that applies to the curve.
 */
using System;
using System.Runtime.InteropServices;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Guid("43E693D4-0542-4b88-A181-930C7767885F")]
    public interface IComplCrv
    {
        IComplPoint[] ComplPoint
        {
            get;
        }

        IComplUnit ComplUnit
        {
            get;
        }
    }
}
