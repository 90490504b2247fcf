/*
 * Masking signal choices: none applied, or narrow-band noise.
 */
namespace ObdeVex.Model.Audiometry {
    public enum MaskingSignalTypes {

        NoSignalApplied,
        NarrowBandNoise
    }
}
