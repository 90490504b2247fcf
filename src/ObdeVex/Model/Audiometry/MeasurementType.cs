/*
 * What a reading measures: threshold, most comfortable level or uncomfortable level.
 */
namespace ObdeVex.Model.Audiometry {
    public enum MeasurementType {
        Threshold,
        MostComfortableLevel,
        UncomfortableLevel
    }
}
