namespace ObdeVex.Common.TestRunner
{
    /// <summary>
    /// Interface to add a test sequence to the chain of steps 
    /// </summary>
    public interface ITestSequenceElement
    {
        /// <summary>
        /// Sets the follow up step for this test
        /// </summary>
        /// <param name="step"></param>s
        void SetNext(ITestSequenceElement step);
    }
}
