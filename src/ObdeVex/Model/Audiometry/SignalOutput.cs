/*
 * Output transducers by ear: bone conductors, air conductors and insert phones.
 */
namespace ObdeVex.Model.Audiometry {
    public enum SignalOutput {
        BoneConductorLeft,
        BoneConductorRight,
        AirConductorLeft,
        AirConductorRight,
        InsertPhoneRight,
        InsertPhoneLeft
    }
}
