/*
 * Sends audiometric test reads and writes to the Cority API through a shared generic consumer,
 * with every call aimed at the audiometry test address. The constructor takes the consumer and
 * pulls the URL provider from it, so both fields come from one object. Each Get or GetAsync
 * overload differs only in whether it passes key-value parameters (or null) and whether it appends
 * a raw query string to the base address. Post and PostAsync send an AudiometricTestModel to the
 * same base address. Blocking and awaitable members mirror each other one for one.
 */
using Bralera.CorityIntegration.Infrastructure.Consumer;
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Model.AudiometricTest;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bralera.CorityIntegration.Services.AudiometryTest
{
    public class AudiometricTestCorityWebRequest
    {
        /// <summary>
        /// Generic consumer typed to audiometric test models and responses, and it does the actual
        /// HTTP work for every method here.
        /// </summary>
        private readonly CorityAPIConsumer<AudiometricTestModel, AudiometricTestResponse> corityAPIConsumer;
        /// <summary>
        /// Taken from the consumer rather than injected separately, so the addresses used always
        /// match the consumer's own provider.
        /// </summary>
        private readonly ICorityUrlProvider corityURLProvider;

        /// <summary>
        /// The consumer must not be null: reading its CorityURLProvider would throw a
        /// NullReferenceException before any request is made.
        /// </summary>
        public AudiometricTestCorityWebRequest(CorityAPIConsumer<AudiometricTestModel, AudiometricTestResponse> corityAPIConsumer)
        {
            this.corityAPIConsumer = corityAPIConsumer;
            this.corityURLProvider = corityAPIConsumer.CorityURLProvider;
        }

        /// <summary>
        /// Get all audiometric test data async method
        /// </summary>
        public async Task<AudiometricTestResponse> GetAsync()
        {
            try
            {
                // Passes null in place of a parameter list, so the request carries only the base
                // audiometry test address.
                return await corityAPIConsumer.GetAsync(null, corityURLProvider.AudiometryTestUrl);
            }
            catch (Exception)
            {
                // A bare throw rethrows the caught exception with its original stack trace, so
                // callers see exactly what the consumer raised.
                throw;
            }
        }

        /// <summary>
        /// Get all audiometric test data with param async method
        /// </summary>
        public async Task<AudiometricTestResponse> GetAsync(string requestQuery)
        {
            try
            {
                // The query is joined by plain string concatenation, with no separator added: a
                // base of "A" and a query of "?top=5" give "A?top=5", so the caller must supply
                // any leading "?" or "/". A null query concatenates as empty, leaving the base
                // address.
                return await corityAPIConsumer.GetAsync(null, corityURLProvider.AudiometryTestUrl + requestQuery);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        ///  Get all audiometric test data with key-value pair parameter async method
        /// </summary>
        public async Task<AudiometricTestResponse> GetAsync(List<KeyValuePair<string, string>> parameters, string requestQuery)
        {
            try
            {
                // Combines both inputs: the key-value pairs go to the consumer and the raw query
                // is still appended to the address as in the single-query overload.
                return await corityAPIConsumer.GetAsync(parameters, corityURLProvider.AudiometryTestUrl + requestQuery);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get all audiometric test data with parameter async method
        /// </summary>
        public async Task<AudiometricTestResponse> GetAsync(List<KeyValuePair<string, string>> parameters)
        {
            try
            {
                // The key-value pairs are handed to the consumer unchanged; the address itself is
                // left as the bare base URL.
                return await corityAPIConsumer.GetAsync(parameters, corityURLProvider.AudiometryTestUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post async method
        /// </summary>
        public async Task<AudiometricTestResponse> PostAsync(AudiometricTestModel request)
        {
            try
            {
                // Posts to the same base address used by the reads, with the model passed to the
                // consumer as given.
                return await corityAPIConsumer.PostAsync(request, corityURLProvider.AudiometryTestUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get 
        /// </summary>
        public AudiometricTestResponse Get()
        {
            try
            {
                // Blocking counterpart of the parameterless GetAsync, making the same call with
                // null parameters on the consumer's synchronous path.
                return corityAPIConsumer.Get(null, corityURLProvider.AudiometryTestUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get 
        /// </summary>
        public AudiometricTestResponse Get(string requestQuery)
        {
            try
            {
                // Same concatenation rule as the async query overload: no separator is inserted
                // between the address and the query.
                return corityAPIConsumer.Get(null, corityURLProvider.AudiometryTestUrl + requestQuery);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get 
        /// </summary>
        public AudiometricTestResponse Get(List<KeyValuePair<string, string>> parameters, string requestQuery)
        {
            try
            {
                // Synchronous twin of the overload that takes both parameters and a query string.
                return corityAPIConsumer.Get(parameters, corityURLProvider.AudiometryTestUrl + requestQuery);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Get 
        /// </summary>
        public AudiometricTestResponse Get(List<KeyValuePair<string, string>> parameters)
        {
            try
            {
                // Parameters go to the consumer, and the base address is used unmodified.
                return corityAPIConsumer.Get(parameters, corityURLProvider.AudiometryTestUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post 
        /// </summary>
        public AudiometricTestResponse Post(AudiometricTestModel request)
        {
            try
            {
                // Blocking post; an exception from the consumer propagates unchanged through the
                // rethrow below.
                return corityAPIConsumer.Post(request, corityURLProvider.AudiometryTestUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
