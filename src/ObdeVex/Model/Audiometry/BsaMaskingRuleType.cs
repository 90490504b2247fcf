namespace ObdeVex.Model.Audiometry {
    /// <summary>
    /// Names the BSA masking rule outcome recorded for a tone reading.
    /// </summary>
    public enum BsaMaskingRuleType {
        Regular,
        Incorrect,
        Adjusted,
        /// <summary>
        /// No masking rule applies; the chart (part 004) leaves such readings out of its
        /// per-frequency values.
        /// </summary>
        NA,
        /// <summary>
        /// The chart (part 004) draws such readings apart, not joined to the trace.
        /// </summary>
        Relative
    }
}
