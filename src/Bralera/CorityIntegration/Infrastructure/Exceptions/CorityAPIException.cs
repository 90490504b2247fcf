/*
 * An exception whose message turns a Cority HTTP status and response text into a short reason,
 * prefixed with "Cority API response: ".
 */
using System;
using System.Net;

namespace Bralera.CorityIntegration.Infrastructure.Exceptions
{
    public class CorityAPIException : Exception
    {
        public CorityAPIException()
        {
        }

        public CorityAPIException(string message, HttpStatusCode httpStatusCode)
            : base($"Cority API response: {GetMessage(message, httpStatusCode)}")
        {
        }

        private static string GetMessage(string message, HttpStatusCode httpStatusCode)
        {
            // An invalid API token is recognised from two patterns: 400 with "Invalid Refresh
            // Token", or 500 with "An unknown error". Any 404 means a bad URL, and everything else
            // is unknown. A null message throws NullReferenceException only for status 400 or 500,
            // because Contains runs only after the status matches.
            if (httpStatusCode == HttpStatusCode.BadRequest && message.Contains("Invalid Refresh Token")
                || (httpStatusCode == HttpStatusCode.InternalServerError && message.Contains("An unknown error")))
            {
                return "API token is invalid";
            }

            if (httpStatusCode == HttpStatusCode.NotFound)
            {
                return "URL address for API is invalid";
            }
            return "Unknown exception";
        }

        /// <summary>
        /// Returns only the mapped message, with no type name or stack trace.
        /// </summary>
        public override string ToString()
        {
            return Message;
        }
    }
}
