/*
 * Holds scripted patient responses in first-in, first-out order so a mocked delayer can replay
 * them one at a time.
 */
using System.Collections.Generic;

namespace ObdeVex.AutoTestTools.Services
{
    public class PatientResponseQueue
    {
        private readonly Queue<bool> responsesQueue = new Queue<bool>();

        public void EnqueueResponse(bool isPressed)
        {
            responsesQueue.Enqueue(isPressed);
        }

        /// <summary>
        /// Adds the same value repeatCount times, so a count of zero or less adds nothing.
        /// </summary>
        public void EnqueueResponse(bool isPressed, int repeatCount)
        {
            for (var i = 0; i < repeatCount; i++)
            {
                responsesQueue.Enqueue(isPressed);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the queue is empty, as Queue.Dequeue does.
        /// </summary>
        public bool DequeueResponse()
        {
            return responsesQueue.Dequeue();
        }
    }
}
