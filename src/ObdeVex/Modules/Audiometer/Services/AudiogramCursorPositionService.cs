/*
 * Keeps five values behind properties: the cursor frequency and intensity, whether a sound is
 * playing, and the played frequency and intensity. Each setter stores the value in its private
 * field, then invokes the matching callback property. Callbacks are delegate-typed properties
 * rather than events, so assigning one with = replaces any handler set before.
 */
using System;


namespace ObdeVex.Modules.Audiometer.Services
{
    /// <summary>
    /// Shares cursor and playback state between chart and audiometer; each setter raises its
    /// callback only when the value actually changes.
    /// </summary>
    public class AudiogramCursorPositionService
    {
        private double frequency;
        public double Frequency
        {
            get { return frequency; }
            set
            {
                // Exact double comparison, so any tiny difference counts as a change and fires the
                // callback.
                if (frequency != value )
                {
                    frequency = value;
                    // The field is updated before the callback runs, so a handler reading
                    // Frequency sees the new value.
                    FrequencyChanged?.Invoke(frequency);
                }
            }
        }

        /// <summary>
        /// Cursor callbacks receive the value just stored, so handlers need not read the property
        /// back.
        /// </summary>
        public delegate void ValueChanged(double newValue);
        public ValueChanged FrequencyChanged { get; set; }
        private double intensity;
        public double Intensity
        {
            get { return intensity; }
            set
            {
                // NaN never equals itself, so assigning NaN to this or any double property fires
                // the callback on every set.
                if (intensity != value )
                {
                    intensity = value;
                    IntensityChanged?.Invoke(intensity);
                }
            }
        }
        public ValueChanged IntensityChanged { get; set; }

        private bool isPlayingSound;
        public bool IsPlayingSound
        {
            get { return isPlayingSound; }
            set
            {
                if (isPlayingSound != value)
                {
                    isPlayingSound = value;
                    // Playback callbacks take no argument; handlers read the property back to get
                    // the new state.
                    IsPlayingSoundChanged?.Invoke();
                }
            }
        }
        public Action IsPlayingSoundChanged { get; set; }

        private double playedFrequency;
        public double PlayedFrequency
        {
            get { return playedFrequency; }
            set
            {
                if (playedFrequency != value)
                {
                    playedFrequency = value;
                    PlayedFrequencyChanged?.Invoke();
                }
            }
        }
        public Action PlayedFrequencyChanged { get; set; }

        private double playedIntensity;
        public double PlayedIntensity
        {
            get { return playedIntensity; }
            set
            {
                if (playedIntensity != value)
                {
                    playedIntensity = value;
                    PlayedIntensityChanged?.Invoke();
                }
            }
        }
        public Action PlayedIntensityChanged { get; set; }
    }
}
