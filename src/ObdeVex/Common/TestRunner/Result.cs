using System;

namespace ObdeVex.Common.TestRunner
{
    /// <summary>
    /// Genric container object to return a success or failure object and log settings and protocol files.
    /// </summary>
    /// <typeparam name="TSuccess">Type definition (generic typing) for the success object.</typeparam>
    /// <typeparam name="TFailure">Type definiton (generic typing) for the failure object.</typeparam>

    public class Result<TSuccess, TFailure>
    {
        /// <summary>
        /// Private so that results are only made through the factory methods, which enforce the
        /// null checks below.
        /// </summary>
        private Result() { }

        /// <summary>
        /// Returns true if result contains a success object
        /// </summary>
        public bool IsSuccess => IsSuccessful;

        /// <summary>
        /// Returns true if result contains a failure object
        /// </summary>
        public bool IsFailure => !IsSuccessful;

        /// <summary>
        /// Successful object generically typed TSuccess
        /// </summary>
        public TSuccess Success { get; private set; }

        /// <summary>
        /// Failure object generically typed TFailure
        /// </summary>
        public TFailure Failure { get; private set; }

        /// <summary>
        /// Set only by the factories; IsSuccess and IsFailure are derived from this one flag, so
        /// they can never both be true.
        /// </summary>
        private bool IsSuccessful { get; set; }

        /// <summary>
        /// Static factory method that creates a test step result object.
        /// </summary>
        /// <param name="success">Success object</param>
        /// <returns>Result object</returns> 
        public static Result<TSuccess, TFailure> Succeeded(TSuccess success)
        {
            // A success result must carry a non-null object because Handle passes it to the next
            // step as its input.
            if (success == null)
            {
                throw new ArgumentNullException(nameof(success));
            }

            // Failure is left at its default value on a success result.
            return new Result<TSuccess, TFailure> { IsSuccessful = true, Success = success };
        }

        /// <summary>
        /// Static factory method that creates a test step result object.
        /// </summary>
        /// <param name="failure">Failure object</param>
        /// <returns>Result object</returns>
        public static Result<TSuccess, TFailure> Failed(TFailure failure)
        {
            // A failure result must carry a non-null object so callers can always read Failure
            // when IsFailure is true.
            if (failure == null)
            {
                throw new ArgumentNullException(nameof(failure));
            }

            // Success is left at its default value here; callers must not rely on it for this kind
            // of failure.
            return new Result<TSuccess, TFailure> { IsSuccessful = false, Failure = failure };
        }

        /// <summary>
        /// Static factory method that creates a test step result object.
        /// </summary>
        /// <param name="success">Success object</param>
        /// <param name="failure">Failure object</param>
        /// <returns>Result object</returns>
        public static Result<TSuccess, TFailure> Failed(TSuccess success, TFailure failure)
        {
            // Unlike the single-argument factories, a null here raises ArgumentException instead
            // of ArgumentNullException, with the parameter name as its message.
            if (success == null)
            {
                throw new ArgumentException(nameof(success));
            }

            if (failure == null)
            {
                throw new ArgumentException(nameof(failure));
            }

            // Still a failure result, but it also keeps the data gathered so far for reporting.
            return new Result<TSuccess, TFailure> { IsSuccessful = false, Success = success, Failure = failure };
        }


    }
}
