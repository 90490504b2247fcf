/*
 * Weighting enum with a single member, HL, and nothing else.
 */
namespace ObdeVex.Model.Audiometry {
    public enum BWeighting {
        HL
    }
}
