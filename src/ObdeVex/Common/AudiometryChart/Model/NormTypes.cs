namespace ObdeVex.Common.AudiometryChart.Model
{
    /// <summary>
    /// List of normative types
    /// </summary>
    public enum NormTypes
    {
        /// <summary>
        /// Phone norm
        /// </summary>
        PhoneNorm,

        /// <summary>
        /// Free field norm
        /// </summary>
        FreeFieldNorm
    }
}
