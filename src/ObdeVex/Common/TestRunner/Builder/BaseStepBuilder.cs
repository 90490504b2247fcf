namespace ObdeVex.Common.TestRunner.Builder
{
    public abstract class BaseStepBuilder
    {
        /// <summary>
        /// Set by TestSequenceBuilder.BuildStep straight after construction; Add passes it on as it
        /// stands.
        /// </summary>
        internal ITestSequenceElement product;

        private readonly TestSequenceBuilder sequenceBuilder;

        /// <summary>
        /// BuildStep creates builders through Activator with the sequence builder as the only
        /// argument, so derived builders need a public constructor with this signature.
        /// </summary>
        public BaseStepBuilder(TestSequenceBuilder sequenceBuilder)
        {
            this.sequenceBuilder = sequenceBuilder;
        }

        /// <summary>
        /// Creates the step object.
        /// </summary>
        public abstract ITestSequenceElement CreateStep();

        /// <summary>
        /// Encapsulates the test sequence element into the test sequence builder
        /// and returns the test sequence builder object.
        /// </summary>
        public TestSequenceBuilder Add()
        {
            // Calling Add twice on one builder adds the same element again and makes it its own
            // next step, so the chain then loops forever.
            sequenceBuilder.Add(product);
            return sequenceBuilder;
        }

    }
}
