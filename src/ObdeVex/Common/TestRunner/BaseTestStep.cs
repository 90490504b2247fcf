using ObdeVex.Common.TestRunner.Builder;

namespace ObdeVex.Common.TestRunner
{
    /// <summary>
    /// Base class to create test steps with parameter and return values without explicitly passing a container object around.
    /// </summary>
    /// <typeparam name="TSuccess"></typeparam>
    /// <typeparam name="TFailure"></typeparam>
    public abstract class BaseTestStep<TSuccess, TFailure> : ITestStep<TSuccess, TFailure>
    {
        /// <summary>
        /// Holds the following step as the typed interface so Handle can pass the success object
        /// on; null marks the last step of the sequence.
        /// </summary>
        private ITestStep<TSuccess, TFailure> next;

        /// <summary>
        /// Step index in the test sequence to identify steps and report progress.
        /// </summary>
        public int StepIndex { get; protected set; }

        /// <summary>
        /// Abstract method to implement the behavior of the step.
        /// </summary>
        /// <param name="success"></param>
        /// <returns>Result container object</returns>
        public abstract Result<TSuccess, TFailure> Process(TSuccess success);

        /// <summary>
        /// Calls the Process method on this object and if there is a following step calls its Handle method.
        /// </summary>
        /// <param name="container"></param>
        /// <returns>Result object</returns>
        public Result<TSuccess, TFailure> Handle(TSuccess container)
        {
            // calls process on this object/step and check the result
            Result<TSuccess, TFailure> result = Process(container);
            // A failure stops the chain here, and a null next ends it, so the returned result
            // always comes from the last step that ran.
            if (result.IsFailure || next == null)
            {
                // step or test sequence has failed -> return the failure or success result  
                return result;
            }

            //call handle for the next step and continue with the sequence 
            return next.Handle(result.Success);
        }

        /// <summary>
        /// Sets the next step to execute.  
        /// </summary>
        /// <param name="step"></param>
        public void SetNext(ITestSequenceElement step)
        {
            // The cast throws InvalidCastException when the given element is not a step with the
            // same TSuccess and TFailure, so every step in one sequence must share both types.
            next = (ITestStep<TSuccess, TFailure>)step;
        }

        /// <summary>
        /// Returns the next step for this object/step.
        /// </summary>
        public BaseTestStep<TSuccess, TFailure> Next 
        {
            // Throws InvalidCastException if the next step implements ITestStep without deriving
            // from this base class; returns null for the last step.
            get => (BaseTestStep<TSuccess, TFailure>)next;
        } 

    }
}
