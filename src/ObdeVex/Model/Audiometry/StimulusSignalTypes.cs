/*
 * Stimulus kinds: a pure tone or an auxiliary signal.
 */
namespace ObdeVex.Model.Audiometry {
    public enum StimulusSignalTypes {
        PureTone,
        AuxiliarySignal
    }
}
