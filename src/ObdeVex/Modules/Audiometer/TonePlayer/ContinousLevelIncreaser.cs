/*
 * Moves a level toward a target in steps of 5 on a background thread and raises IntensityChanged
 * after each change. GoToIntensity sets the target and starts the worker thread if there is none.
 * Each loop pass sleeps for Interval milliseconds and then steps toward the target. SetIntensity
 * jumps straight to a value. Stop snaps the current level to the target, fires the callback and
 * aborts the worker.
 */
using System.Threading;

namespace ObdeVex.Modules.Audiometer.TonePlayer
{
    public class ContinousLevelIncreaser
    {
        private double currentLevel;
        private double desiredLevel;

        private Thread increaserThread;

        /// <summary>
        /// Cleared by Stop. The worker loop checks it before each sleep and ends when it is false.
        /// </summary>
        private bool started;
        public int Step { get; set; } = 1;

        public double Intensity => currentLevel;

        public System.Action IntensityChanged { get; set; }

        public int Interval { get; set; }

        public void GoToIntensity(double intensity)
        {
            started = true;
            lock (this)
            {
                desiredLevel = intensity;
                if (increaserThread == null)
                {
                    increaserThread = new Thread(Increaser)
                    {
                        IsBackground = true
                    };
                    increaserThread.Start();
                }
            }
        }

        public void SetIntensity(double intensity)
        {
            desiredLevel = intensity;
            // Raises the callback only on a real change, so repeating the same value is silent.
            if (currentLevel != intensity)
            {
                currentLevel = intensity;
                IntensityChanged?.Invoke();
            }
        }

        public void Stop()
        {
            lock (this)
            {
                started = false;
                // The level lands on the target at once instead of finishing the ramp, and
                // listeners are told even when the value did not change.
                currentLevel = desiredLevel;
                IntensityChanged?.Invoke();
                increaserThread?.Abort();
                increaserThread = null;
            }
        }

        /// <summary>
        /// With current 10 and target 22, successive passes give 15, then 20, then 22 after a final
        /// snap, each pass about Interval milliseconds apart.
        /// </summary>
        private void Increaser()
        {
            while (true)
            {
                if (!started)
                {
                    break;
                }

                Thread.Sleep(Interval);
                if (desiredLevel != currentLevel)
                {
                    lock (this)
                    {
                        var step = 5;
                        if (currentLevel > desiredLevel)
                        {
                            step *= -1;
                        }

                        // If the remaining gap is smaller than one step, the level snaps to the
                        // target so it cannot overshoot. For example, a gap of 2 is closed in one
                        // move.
                        if (System.Math.Abs(desiredLevel - currentLevel) < System.Math.Abs(step))
                        {
                            currentLevel = desiredLevel;
                        }
                        else
                        {
                            currentLevel += step;
                        }

                        // Invoked on the worker thread while the lock is held, so handlers run off
                        // the caller's thread.
                        IntensityChanged?.Invoke();
                    }
                }
            }
        }
    }
}
