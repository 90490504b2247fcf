namespace ObdeVex.Model.Audiometry {
    /// <summary>
    /// Names the BSA masking rule outcome recorded for a tone reading.
    /// </summary>
    public enum BsaMaskingRuleType {
        Regular,
        Incorrect,
        Adjusted
    }
}
