namespace ObdeVex.Common.TestRunner
{
    /// <summary>
    /// Base class to create test steps with parameter and return values without explicitly passing a container object around.
    /// </summary>
    /// <typeparam name="TSuccess">Success object</typeparam>
    /// <typeparam name="TFailure">Failure object</typeparam>
    internal interface ITestStep<TSuccess, TFailure> : ITestSequenceElement
    {
        /// <summary>
        /// Executes this step and of there is a following step runs its Handle method
        /// </summary>
        /// <param name="container">Result contrainer object</param>
        /// <returns>Result object</returns>
        Result<TSuccess, TFailure> Handle(TSuccess container);
    }
}
