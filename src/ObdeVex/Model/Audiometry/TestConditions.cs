/*
 * Describes how stimulus and masking signals were presented and reduces that to a short label.
 */
namespace ObdeVex.Model.Audiometry
{
    using System;
    using System.ComponentModel;
    using ObdeVex.I18nResources;

    [Serializable]
    public class TestConditions
    {
        public BWeighting MaskingdBWeighting;

        public SignalOutput MaskingSignalOutput;

        public MaskingSignalTypes MaskingSignalType;

        public MeasurementType MeasurementType;

        public BWeighting StimulusdBWeighting;

        public SignalOutput StimulusSignalOutput;

        public StimulusSignalTypes StimulusSignalType;

        /// <summary>
        /// Measurement type wins over output: UCL first, then MCL, then Bone when the stimulus goes
        /// to either bone conductor, and Air in every other case.
        /// </summary>
        public string Description
        {
            get
            {
                if (this.MeasurementType == MeasurementType.UncomfortableLevel)
                {
                    return "UCL";
                }

                if (this.MeasurementType == MeasurementType.MostComfortableLevel)
                {
                    return "MCL";
                }

                if (this.StimulusSignalOutput == SignalOutput.BoneConductorLeft || this.StimulusSignalOutput == SignalOutput.BoneConductorRight)
                    return "Bone";

                return "Air";
            }
        }
    }
}
