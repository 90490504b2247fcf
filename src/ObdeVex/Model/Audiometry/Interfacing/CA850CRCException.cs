/*
 * Signals a CA850 record whose trailing CRC field does not match.
 */
namespace ObdeVex.Model.Audiometry.Interfacing
{
    using System;

    public class CA850CRCException : Exception
    {
        public CA850CRCException()
        {
        }
    }
}
