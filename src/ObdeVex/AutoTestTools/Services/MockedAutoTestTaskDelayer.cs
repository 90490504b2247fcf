using ObdeVex.AutoTestTools.Services.Abstract;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObdeVex.AutoTestTools.Services
{
    /// <summary>
    /// Doesn't wait for the delay to end and simulates a response for auto test purpose
    /// </summary>
    public class MockedAutoTestTaskDelayer : IAutoTestTaskDelayer
    {
        private readonly MockedAutoTestType mockedAutoTestType;
        private readonly PatientResponseQueue patientResponseQueue;
        private readonly IPatientResponseService patientResponseService;

        /// <summary>
        /// Creates a dummy mock of the delay task. Every delay operation will complete immediatly
        /// </summary>
        public static MockedAutoTestTaskDelayer CreateDummyDelay()
        {
            return new MockedAutoTestTaskDelayer(MockedAutoTestType.DUMMY);
        }

        /// <summary>
        /// Creates a custom tailored mock of the delay task. Every delay mock operation will simulate a patient pressing the response button
        /// </summary>
        public static MockedAutoTestTaskDelayer CreateAutoTestDelayWithRegisterResponses(PatientResponseQueue patientResponseQueue, IPatientResponseService patientResponseService)
        {
            return new MockedAutoTestTaskDelayer(MockedAutoTestType.AUTO_TEST_WITH_RESPONSES, patientResponseQueue, patientResponseService);
        }

        /// <summary>
        /// The delay value and token are ignored; the returned task is always already complete.
        /// </summary>
        public Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            switch (mockedAutoTestType)
            {
                // DUMMY falls through and only returns, so nothing is simulated.
                case MockedAutoTestType.AUTO_TEST_WITH_RESPONSES:
                    PretendAutoTestResponse();
                    break;
            }
            return Task.CompletedTask;
        }

        protected MockedAutoTestTaskDelayer(MockedAutoTestType mockedAutoTestType)
        {
            this.mockedAutoTestType = mockedAutoTestType;
        }

        protected MockedAutoTestTaskDelayer(MockedAutoTestType mockedAutoTestType, PatientResponseQueue patientResponseQueue, IPatientResponseService patientResponseService) : this(mockedAutoTestType)
        {
            this.patientResponseQueue = patientResponseQueue;
            this.patientResponseService = patientResponseService;
        }

        /// <summary>
        /// Flips on every simulated delay, so only every second Delay call dequeues a response.
        /// </summary>
        private bool isPauseDelay = false;

        private void PretendAutoTestResponse()
        {
            if (!isPauseDelay)
            {
                // Queue.Dequeue throws when the queue is empty, so enqueue at least one response
                // per two Delay calls.
                var dequeueSuccess = this.patientResponseQueue.DequeueResponse();
                if (dequeueSuccess)
                {
                    // Only a true entry raises a press; a false entry consumes a slot silently.
                    patientResponseService.RaiseButtonPressedChangedEvent(true);
                }
            }

            // Toggled even when nothing was dequeued, keeping the alternation fixed.
            isPauseDelay = !isPauseDelay;
        }
    }
}
