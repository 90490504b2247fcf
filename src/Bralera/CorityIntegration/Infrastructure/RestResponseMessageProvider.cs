/*
 * Builds the text for user notifications and log entries from a RestSharp response. Error bodies
 * are read as a Cority JSON object with Code and Message, and log content is cut to a fixed
 * length.
 */
using RestSharp;
using System;
using System.Text.Json;

namespace Bralera.CorityIntegration.Infrastructure
{
    /// <summary>
    /// The property names must match the JSON keys exactly, because System.Text.Json is
    /// case-sensitive by default.
    /// </summary>
    internal struct CorityErrorContent
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    internal static class RestResponseLoggerMessageProvider
    {
        private static int acceptableContentLength = 300;

        internal static string GetDetailedNotificationMessage(IRestResponse result, string logFilePath)
        {
            try
            {
                // Any failure here, such as a body that is not JSON or null content, goes to the
                // catch and yields the generic text with the log path. Blank fields show as "-".
                var content = JsonSerializer.Deserialize<CorityErrorContent>(result.Content);

                var message = string.IsNullOrWhiteSpace(content.Message) ? "-" : content.Message;
                var code = string.IsNullOrWhiteSpace(content.Code) ? "-" : content.Code;
                return $"Server message: {message}, Internal code: {code}.";
            }
            catch
            {
                return $"Unknown content. Please check if URL address is added correctly."
                        + Environment.NewLine
                        + $"For more information please check log file: {logFilePath}.";
            }
        }

        internal static string GetLogErrorMessage(IRestResponse result)
        {
            return $"Status code:{result.StatusCode}. Content:{TrimLongContent(result.Content)}."
                       + $" Error message: {result.ErrorMessage}. Response status: {result.ResponseStatus}";
        }

        internal static string GetLogInfoMessage(IRestResponse result)
        {
            // GetLeftPart(Path) drops the query string, so parameters such as t are not written to
            // the log. A null ResponseUri leaves the address empty.
            return $"Response status code from {result.ResponseUri?.GetLeftPart(UriPartial.Path)} is:{result.StatusCode}.";
        }

        internal static string GetMainNotificaitonMessage(IRestResponse result)
        {
            return $"Cority responded with http status code: {result.StatusCode}. Response status: {result.ResponseStatus}";
        }

        private static string TrimLongContent(string content)
        {
            // Example: a 450-character body becomes its first 300 characters followed by
            // "...Content Trimmed". A null body throws NullReferenceException.
            if (content.Length > acceptableContentLength)
            {
                return content.Substring(0, acceptableContentLength) + "...Content Trimmed";
            }
            return content;
        }
    }
}
