/*
 * Flag for aided versus unaided readings; Unaided is 0, Aided is 1.
 */
namespace ObdeVex.Model.Audiometry {
    public enum AidedType {
        Unaided = 0,
        Aided = 1
    }
}
