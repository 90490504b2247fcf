using System;

namespace ObdeVex.Common.TestRunner
{
    /// <summary>
    /// A trace steps runner 
    /// </summary>
    public class Runner
    {

        /// <summary>
        /// Delegate property for the UI to be informed about the change of the AutoTestRunner state.
        /// </summary>
        public Action<bool> AutoTestRunningChanged;
        
        /// <summary>
        ///  Runs a sequence of steps objects instantiated sequential.  
        /// </summary>
        /// <typeparam name="TSuccess">Generic type of the success object.</typeparam>
        /// <typeparam name="TFailure">Generic type of the failure object.</typeparam>
        /// <param name="startStep">Object that implements ITestSequenceElement user sequence builder and initiates the process</param>
        /// <returns>Result object</returns> 
        public Result<TSuccess, TFailure> Run<TSuccess, TFailure>(BaseTestStep<TSuccess, TFailure> startStep)
        {
            // set test running on - with callback to the UI
            AutoTestRunningChanged?.Invoke(true);

            // instantiate the container with value of the type TSuccess
            // https://stackoverflow.com/questions/12616002/generic-type-parameter-to-instantiate-class
            TSuccess container = typeof(TSuccess).IsValueType ? default(TSuccess) : (TSuccess)Activator.CreateInstance(typeof(TSuccess));
            
            //run the test
            Result<TSuccess, TFailure> result = startStep.Handle(container);

            // run test completed - with callback to the UI to reset the display
            AutoTestRunningChanged?.Invoke(false);

            // An exception thrown by a step skips the false callback, so the UI stays in the
            // running state.
            return result;
        }

        /// <summary>
        ///  Runs a sequence of steps objects instantiated sequential.  
        /// </summary>
        /// <typeparam name="TSuccess">Generic type of the success object.</typeparam>
        /// <typeparam name="TFailure">Generic type of the failure object.</typeparam>
        /// <param name="startStep">Object that implements ITestSequenceElement user sequence builder and initiates the process</param>
        /// <param name="container">Injects a custom container into the sequence.</param>
        /// <returns>Result object</returns>
        public Result<TSuccess, TFailure> Run<TSuccess, TFailure>(BaseTestStep<TSuccess, TFailure> startStep, TSuccess container)
        {
            // Without this check a null container would reach the first step's Process as its
            // input.
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            // set test running on - with callback to the UI
            AutoTestRunningChanged?.Invoke(true);

            // run the test
            Result<TSuccess, TFailure> result = startStep.Handle(container);

            // run test completed - with callback to the UI to reset the display
            AutoTestRunningChanged?.Invoke(false);

            // Like the other overloads, the false callback only runs when no step throws.
            return result;
        }

        /// <summary>
        /// Runs a sequence of steps objects.  
        /// </summary>
        /// <typeparam name="TSuccess">Generic type of the success object.</typeparam>
        /// <typeparam name="TFailure">Generic type of the failure object.</typeparam>
        /// <param name="startStep">Object that implements ITestSequenceElement user sequence builder and initiates the process</param>
        /// <param name="result">Result object with a success or failure object.</param>
        public void Run<TSuccess, TFailure>(BaseTestStep<TSuccess, TFailure> startStep, ref Result<TSuccess, TFailure> result)
        {
            // set test running on - with callback to the UI
            AutoTestRunningChanged?.Invoke(true);

            // instantiate the container with value of the type TSuccess
            // https://stackoverflow.com/questions/12616002/generic-type-parameter-to-instantiate-class
            TSuccess container = typeof(TSuccess).IsValueType ? default(TSuccess) : (TSuccess)Activator.CreateInstance(typeof(TSuccess));

            // iterate over the sequence
            for (BaseTestStep<TSuccess, TFailure> step = startStep; step != null; step = step.Next)
            {
                // run the step directly and fall off for any failure
                Result<TSuccess, TFailure> rslt = step.Process(container);

                // Fall off if sequence fails 
                result = rslt;

                // Every step here gets the same container instead of the previous step's Success
                // object, so data passes only through mutations of a reference-type container.
                if (rslt.IsFailure)
                {
                    // Stops at the first failure; result then holds that failure, and when every
                    // step succeeds it holds the last step's result.
                    break;
                }
            }


            // test completed - with callback to the UI to reset the display
            AutoTestRunningChanged?.Invoke(false);

        }

    }
}
