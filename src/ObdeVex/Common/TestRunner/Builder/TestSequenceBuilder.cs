using System;

namespace ObdeVex.Common.TestRunner.Builder
{
    /// <summary>
    /// Fluent API for the Builder pattern for Steps to collect them for the debug runner.
    /// </summary>
    public class TestSequenceBuilder
    {
        /// <summary>
        /// Tracks the tail so each new element is linked after it in O(1) time.
        /// </summary>
        internal ITestSequenceElement lastStep;

        private ITestSequenceElement startStep;

        /// <summary>
        /// Returns a C# step object based on the builder for this kind of sequence.
        /// </summary>
        public StepBuilder BuildStep<StepBuilder>() where StepBuilder : BaseStepBuilder
        {
            // Needs a public constructor taking a TestSequenceBuilder, otherwise Activator throws
            // MissingMethodException.
            StepBuilder builder = (StepBuilder)Activator.CreateInstance(typeof(StepBuilder), this);
            builder.product = builder.CreateStep();
            return builder;
        }

        /// <summary>
        /// Allows to reset the test sequence to create a new one with the same builder instance.
        /// </summary>
        public void Reset()
        {
            // Clears the references only; steps from the earlier sequence keep their links to one
            // another.
            startStep = null;
            lastStep = null;
        }


        internal void Add(ITestSequenceElement product)
        {
            //assign start step if there is none - the first one
            if (startStep == null)
            {
                // Only the first element added becomes the start; later ones are reached through
                // the SetNext links.
                startStep = product;
            }

            //if the last added step is different from null then assign the new one as next step
            if (lastStep != null)
            {
                // Links elements in the order they were added; this throws InvalidCastException if
                // the new element's step types differ from the previous one.
                lastStep.SetNext(product);
            }

            //memorize the new last step
            lastStep = product;
        }


        /// <summary>
        /// Returns the start step for the test sequence runner. 
        /// </summary>
        /// <returns></returns>
        public ITestSequenceElement GetStartStep()
        {
            // Null until the first Add, or after Reset.
            return startStep;
        }
    }
}
