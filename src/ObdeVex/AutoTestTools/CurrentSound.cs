/*
 * Holds one presented tone: its level, frequency, side, and whether the patient button was held
 * when it ended.
 */
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools
{
    public class CurrentSound
    {
        /// <summary>
        /// The defaults give a 1000 Hz tone on the left side without a response.
        /// </summary>
        public CurrentSound(float currentSoundLevel,
                            bool hasResponse = false,
                            int currentFrequency = 1000,
                            SpeakerSide speakerSide = SpeakerSide.Left)
        {
            this.Level = currentSoundLevel;
            this.Frequency = currentFrequency;
            this.SpeakerSide = speakerSide;
            this.HasResponse = hasResponse;
        }

        /// <summary>
        /// Same as the float constructor, except the level is narrowed from double to float.
        /// </summary>
        public CurrentSound(double currentSoundLevel,
                            bool hasResponse = false,
                            int currentFrequency = 1000,
                            SpeakerSide speakerSide = SpeakerSide.Left)
        {
            this.Level = (float)currentSoundLevel;
            this.Frequency = currentFrequency;
            this.SpeakerSide = speakerSide;
            this.HasResponse = hasResponse;
        }

        public int Frequency { get; private set; }

        /// <summary>
        /// The internal setter lets the step record the response after the presentation, when the
        /// object already exists.
        /// </summary>
        public bool HasResponse { get; internal set; }

        public float Level { get; private set; }

        public SpeakerSide SpeakerSide { get; private set; }
    }
}
