/*
 * Holds a current and a previous AudiometryTest and lists the frequencies that either one
 * contains.
 */
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Model.Audiometry.Extensions;

namespace ObdeVex.Model.Audiometry
{
    public class AudiogramTests
    {
        private AudiometryTest currentTest;
        private AudiometryTest previousTest;

        public AudiometryTest Current
        {
            get => this.currentTest;
            set => this.currentTest = value;
        }

        /// <summary>
        /// Rebuilt on each read in StaticData.AUDIOGRAM_FREQUENCIES order. A frequency is included
        /// if either test has it; a null test adds nothing, so two nulls give an empty list.
        /// </summary>
        public List<uint> Frequencies
        {
            get
            {
                var freqs = new List<uint>();
                foreach (uint freq in StaticData.AUDIOGRAM_FREQUENCIES)
                {
                    if ((this.currentTest?.GetFrequencies().Contains(freq) ?? false) ||
                        (this.previousTest?.GetFrequencies().Contains(freq) ?? false))
                        freqs.Add(freq);
                }
                return freqs;
            }
        }

        public AudiometryTest Previous
        {
            get => this.previousTest;
            set => this.previousTest = value;
        }
    }
}
