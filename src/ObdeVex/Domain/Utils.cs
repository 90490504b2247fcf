/*
 * Computes the whole years between two dates, ignoring the time of day.
 */
using System;

namespace ObdeVex.Domain
{
    public class Utils
    {
        public static int yearsBetween(DateTime bday, DateTime today)
        {
            bday = bday.Date;
            today = today.Date;
            int result = today.Year - bday.Year;
            // Steps back one year when this year's anniversary is still ahead.
            if (bday > today.AddYears(-1 * result)) {
                result--;
            }
            return result;
        }
    }
}
