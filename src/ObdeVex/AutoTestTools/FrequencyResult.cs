/*
 * Holds one frequency's outcome: the result, the sound level, the tested frequency and the speaker
 * side. All are set once by the constructor and are read-only outside it.
 */
using ObdeVex.Common.TestRunner;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools
{
    public class FrequencyResult
    {
        public FrequencyResult(Results result, float currentSoundLevel, int targetFrequency, SpeakerSide speakerSide)
        {
            Result = result;
            SoundLevel = currentSoundLevel;
            Frequency = targetFrequency;
            SpeakerSide = speakerSide;
        }

        public int Frequency { get; private set; }

        public Results Result { get; private set; }

        public float SoundLevel { get; private set; }

        public SpeakerSide SpeakerSide { get; }
    }
}
