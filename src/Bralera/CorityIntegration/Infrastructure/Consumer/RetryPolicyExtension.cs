/*
 * Runs a RestSharp request under a Polly retry policy wrapped around a circuit breaker, in sync
 * and async forms that behave the same. Both policies are built anew on every call, so no breaker
 * state carries over between requests. The breaker only shapes what the retries within one call
 * see.
 */
using Bralera.Common.Logging;
using Polly;
using Polly.CircuitBreaker;
using Polly.Retry;
using RestSharp;
using System;
using System.Net;
using System.Threading.Tasks;

namespace Bralera.CorityIntegration.Infrastructure.Consumer
{
    internal static class RetryPolicyExtension
    {
        private const int maxRetryCount = 3;
        private const int maxRetryWhenServiceUnavailable = 1;
        private const int timeoutWhenServiceUnavailableSeconds = 10;

        public static IRestResponse<T> ExecuteWithPolicy<T>(this RestClient restClient, RestRequest restRequest,
            ILogger logger)
        {
            // Any exception or unsuccessful response is retried immediately up to three more
            // times, for at most four attempts. Each retry is logged as a warning with its number,
            // 1 to 3.
            var retryPolicy = Policy.Handle<Exception>()
                .OrResult<IRestResponse<T>>(x => !x.IsSuccessful || x.StatusCode == HttpStatusCode.BadRequest)
                .Retry(maxRetryCount, (e, i) =>
                    {
                        var message = $"Retry #{i}. Exception: '{e.Exception}'. Result status code: '{e.Result?.StatusCode}'";
                        logger.Log(LogType.Warning, message);
                    });

            // A single 503 opens the breaker for 10 seconds. Example: attempt 1 returns 503 and
            // opens it, and attempts 2 to 4 throw BrokenCircuitException without sending anything.
            // After retry 3 that exception leaves the retry policy and is caught below.
            var circuitBreakerPolicy =
                Policy.HandleResult<IRestResponse<T>>(x => x.StatusCode == HttpStatusCode.ServiceUnavailable)
                .CircuitBreaker(maxRetryWhenServiceUnavailable, TimeSpan.FromSeconds(timeoutWhenServiceUnavailableSeconds));

            var mergedPoly = retryPolicy.Wrap(circuitBreakerPolicy);
            try
            {
                // When a non-503 failure persists through all attempts, the last response is
                // returned as it is, not as an exception.
                return mergedPoly.Execute(() => restClient.Execute<T>(restRequest));
            }
            catch (BrokenCircuitException<IRestResponse<T>> e)
            {
                // The retries left after a 503 find the circuit open; the call ends with that 503.
                return e.Result;
            }
        }

        public static async Task<IRestResponse<T>> ExecuteWithPolicyAsync<T>(this RestClient restClient, RestRequest restRequest,
            ILogger logger)
        {
            var retryPolicy =
                Policy.Handle<Exception>().Or<AggregateException>()
                .OrResult<IRestResponse<T>>(x => !x.IsSuccessful || x.StatusCode == HttpStatusCode.BadRequest)
                .RetryAsync(maxRetryCount, (e, i) =>
                {
                    var message = $"Retry #{i}. Exception: '{e.Exception}'. Result status code: '{e.Result?.StatusCode}'";
                    logger.Log(LogType.Warning, message);
                });

            var circuitBreakerPolicy =
                Policy.HandleResult<IRestResponse<T>>(x => x.StatusCode == HttpStatusCode.ServiceUnavailable)
                .CircuitBreakerAsync(maxRetryWhenServiceUnavailable, TimeSpan.FromSeconds(timeoutWhenServiceUnavailableSeconds));

            var mergedPoly = retryPolicy.WrapAsync(circuitBreakerPolicy);
            // The async path keeps the same attempt count and also returns the stored 503 response
            // once the breaker is open.
            try
            {
                return await mergedPoly.ExecuteAsync(() => restClient.ExecuteAsync<T>(restRequest));
            }
            catch (BrokenCircuitException<IRestResponse<T>> e)
            {
                return e.Result;
            }
        }
    }
}
