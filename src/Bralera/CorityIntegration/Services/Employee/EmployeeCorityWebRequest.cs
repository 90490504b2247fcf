/*
 * Sends employee reads and writes to the Cority API through a generic consumer bound to employee
 * models and responses, with all requests built on the employees address. The URL provider is
 * taken from the consumer at construction, so a single object supplies both the transport and the
 * addresses. Reads come in four shapes: no arguments, a raw query suffix, key-value parameters, or
 * both. Each shape exists as a blocking Get and an awaitable GetAsync, and Post and PostAsync send
 * an EmployeeModel to the base address.
 */
using Bralera.CorityIntegration.Infrastructure.Consumer;
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Model.Employee;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bralera.CorityIntegration.Services.Employee
{
    public class EmployeeCorityWebRequest
    {
        /// <summary>
        /// Does the HTTP work for every member; this class only chooses the address and arguments.
        /// </summary>
        private readonly CorityAPIConsumer<EmployeeModel, EmployeeResponse> corityAPIConsumer;
        /// <summary>
        /// Read from the consumer in the constructor, never passed in on its own.
        /// </summary>
        private readonly ICorityUrlProvider corityURLProvider;

        /// <summary>
        /// A null consumer makes the property read below throw a NullReferenceException during
        /// construction.
        /// </summary>
        public EmployeeCorityWebRequest(CorityAPIConsumer<EmployeeModel, EmployeeResponse> corityAPIConsumer)
        {
            this.corityAPIConsumer = corityAPIConsumer;
            this.corityURLProvider = corityAPIConsumer.CorityURLProvider;
        }

        /// <summary>
        /// Get all employee data async method
        /// </summary>
        public async Task<EmployeeResponse> GetAsync()
        {
            try
            {
                // Null stands in for the parameter list, so only the bare employees address is
                // sent.
                return await corityAPIConsumer.GetAsync(null, corityURLProvider.EmployeesUrl);
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace intact; nothing is logged or wrapped.
                throw;
            }
        }

        /// <summary>
        /// Get all employee data with param async method
        /// </summary>
        public async Task<EmployeeResponse> GetAsync(string requestQuery)
        {
            try
            {
                // The suffix is glued on directly: "E" plus "?active=1" yields "E?active=1". Any
                // "?" or "/" must be in requestQuery, and a null suffix leaves the address
                // unchanged.
                return await corityAPIConsumer.GetAsync(null, corityURLProvider.EmployeesUrl + requestQuery);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get all employee data with key-value pair parameter async method
        /// </summary>
        public async Task<EmployeeResponse> GetAsync(List<KeyValuePair<string, string>> parameters, string requestQuery)
        {
            try
            {
                // Uses both mechanisms together: pairs go to the consumer and the raw suffix is
                // appended to the address.
                return await corityAPIConsumer.GetAsync(parameters, corityURLProvider.EmployeesUrl + requestQuery);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get all employee data with parameter async method
        /// </summary>
        public async Task<EmployeeResponse> GetAsync(List<KeyValuePair<string, string>> parameters)
        {
            try
            {
                // The address stays the plain employees URL while the pairs are handed to the
                // consumer.
                return await corityAPIConsumer.GetAsync(parameters, corityURLProvider.EmployeesUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post async method
        /// </summary>
        public async Task<EmployeeResponse> PostAsync(EmployeeModel request)
        {
            try
            {
                // The model goes to the consumer as given, posted to the same address the reads
                // use.
                return await corityAPIConsumer.PostAsync(request, corityURLProvider.EmployeesUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get method
        /// </summary>
        public EmployeeResponse Get()
        {
            try
            {
                // Blocking form of the parameterless read, with null parameters on the synchronous
                // consumer call.
                return corityAPIConsumer.Get(null, corityURLProvider.EmployeesUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get method
        /// </summary>
        public EmployeeResponse Get(string requestQuery)
        {
            try
            {
                // No separator is added between address and query, matching the async overload.
                return corityAPIConsumer.Get(null, corityURLProvider.EmployeesUrl + requestQuery);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get method
        /// </summary>
        public EmployeeResponse Get(List<KeyValuePair<string, string>> parameters, string requestQuery)
        {
            try
            {
                // Synchronous twin of the overload taking both pairs and a query suffix.
                return corityAPIConsumer.Get(parameters, corityURLProvider.EmployeesUrl + requestQuery);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Get method
        /// </summary>
        public EmployeeResponse Get(List<KeyValuePair<string, string>> parameters)
        {
            try
            {
                // Pairs are passed through while the base address is used as is.
                return corityAPIConsumer.Get(parameters, corityURLProvider.EmployeesUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post 
        /// </summary>
        public EmployeeResponse Post(EmployeeModel request)
        {
            try
            {
                // Blocking post; any consumer exception reaches the caller through the rethrow
                // below.
                return corityAPIConsumer.Post(request, corityURLProvider.EmployeesUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
