/*
 * Returns the local current time through a virtual method, so a subclass can supply another clock.
 */
using System;

namespace ObdeVex.Common.Tools.Providers
{
    public class DateTimeProvider
    {
        public virtual DateTime GetNow() => DateTime.Now;
    }
}
