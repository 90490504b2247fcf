using System.Collections.Generic;
using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    /// <summary>
    /// Holds one flag per standard frequency telling whether the current threshold is at or below
    /// the headphone maximum for that frequency.
    /// </summary>
    public class ThresholdsInRangeViewModel : BindableBase
    {
        public bool IsValue1000Correct
        {
            get { return this.isValue1000Correct; }
            set { this.SetProperty(ref this.isValue1000Correct, value); }
        }

        public bool IsValue125Correct
        {
            get { return this.isValue125Correct; }
            set { this.SetProperty(ref this.isValue125Correct, value); }
        }

        public bool IsValue1500Correct
        {
            get { return this.isValue1500Correct; }
            set { this.SetProperty(ref this.isValue1500Correct, value); }
        }

        public bool IsValue2000Correct
        {
            get { return this.isValue2000Correct; }
            set { this.SetProperty(ref this.isValue2000Correct, value); }
        }

        public bool IsValue250Correct
        {
            get { return this.isValue250Correct; }
            set { this.SetProperty(ref this.isValue250Correct, value); }
        }

        public bool IsValue3000Correct
        {
            get { return this.isValue3000Correct; }
            set { this.SetProperty(ref this.isValue3000Correct, value); }
        }

        public bool IsValue4000Correct
        {
            get { return this.isValue4000Correct; }
            set { this.SetProperty(ref this.isValue4000Correct, value); }
        }

        public bool IsValue500Correct
        {
            get { return this.isValue500Correct; }
            set { this.SetProperty(ref this.isValue500Correct, value); }
        }

        public bool IsValue6000Correct
        {
            get { return this.isValue6000Correct; }
            set { this.SetProperty(ref this.isValue6000Correct, value); }
        }

        public bool IsValue750Correct
        {
            get { return this.isValue750Correct; }
            set { this.SetProperty(ref this.isValue750Correct, value); }
        }

        public bool IsValue8000Correct
        {
            get { return this.isValue8000Correct; }
            set { this.SetProperty(ref this.isValue8000Correct, value); }
        }

        /// <summary>
        /// Checks the specific freq against frequency specific limits.
        /// </summary>
        /// <param name="freq">The FREQ.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the provided frequency is allowed.</returns>
        public bool CheckSpecificFreq(uint freq, double? value)
        {
            var maxLevel = GetMaxForFrequency(freq);
            var validity = IsInHeadphonesRange(maxLevel, value);

            // Frequencies outside the eleven listed still return a validity result but update no
            // flag.
            switch (freq)
            {
                case 125:
                    this.IsValue125Correct = validity;
                    break;
                case 250:
                    this.IsValue250Correct = validity;
                    break;
                case 500:
                    this.IsValue500Correct = validity;
                    break;
                case 750:
                    this.IsValue750Correct = validity;
                    break;
                case 1000:
                    this.IsValue1000Correct = validity;
                    break;
                case 1500:
                    this.IsValue1500Correct = validity;
                    break;
                case 2000:
                    this.IsValue2000Correct = validity;
                    break;
                case 3000:
                    this.IsValue3000Correct = validity;
                    break;
                case 4000:
                    this.IsValue4000Correct = validity;
                    break;
                case 6000:
                    this.IsValue6000Correct = validity;
                    break;
                case 8000:
                    this.IsValue8000Correct = validity;
                    break;
            }

            return validity;
        }

        private Dictionary<uint, double> headphonesRange { get; set; }

        /// <summary>
        /// Sets the range.
        /// </summary>
        /// <param name="currentAudiometerRange">The current audiometer range.</param>
        internal void SetRange(Dictionary<uint, double> currentAudiometerRange)
        {
            // The dictionary is stored by reference, so later changes made by the caller to it
            // affect the checks.
            headphonesRange = currentAudiometerRange;
        }

        /// <summary>
        /// Returns if the value of a frequency is correct in the range of the current headphones.
        /// </summary>
        /// <param name="max">The max DB for the specific frequency.</param>
        /// <param name="value">Frequency selected value.</param>
        /// <returns>True if is in range.</returns>
        private bool IsInHeadphonesRange(double? max, double? value)
        {
            // A missing maximum or a missing value counts as in range, so an unset headphone range
            // never flags anything.
            if (max != null && value != null)
            {
                // The maximum itself is allowed: with max 100, a value of 100 passes and 100.5
                // fails.
                return max >= value;
            }
            return true;
        }

        /// <summary>
        /// Gets the MAX DB for the spcified frequency.
        /// </summary>
        /// <param name="freq">The frequency.</param>
        /// <returns>The MAX DB for the spcified frequency.</returns>
        private double? GetMaxForFrequency(uint freq)
        {
            // A frequency missing from the range has no limit, which makes every value valid for
            // it.
            if (headphonesRange != null && headphonesRange.ContainsKey(freq))
            {
                return headphonesRange[freq];
            }
            else
            {
                return null;
            }
            
        }

        /// <summary>
        /// The is value 1000 correct
        /// </summary>
        private bool isValue1000Correct;
        /// <summary>
        /// The is value 125 correct
        /// </summary>
        private bool isValue125Correct;
        /// <summary>
        /// The is value 1500 correct
        /// </summary>
        private bool isValue1500Correct;
        /// <summary>
        /// The is value 2000 correct
        /// </summary>
        private bool isValue2000Correct;
        /// <summary>
        /// The is value 250 correct
        /// </summary>
        private bool isValue250Correct;
        /// <summary>
        /// The is value 3000 correct
        /// </summary>
        private bool isValue3000Correct;
        /// <summary>
        /// The is value 4000 correct
        /// </summary>
        private bool isValue4000Correct;
        /// <summary>
        /// The is value 500 correct
        /// </summary>
        private bool isValue500Correct;
        /// <summary>
        /// The is value 6000 correct
        /// </summary>
        private bool isValue6000Correct;
        /// <summary>
        /// The is value 750 correct
        /// </summary>
        private bool isValue750Correct;
        /// <summary>
        /// The is value 8000 correct
        /// </summary>
        private bool isValue8000Correct;
    }
}
