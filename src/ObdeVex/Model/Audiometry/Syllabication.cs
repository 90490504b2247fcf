/*
 * Speech test word structure: multi-syllable or single-syllable.
 */
namespace ObdeVex.Model.Audiometry {
    public enum Syllabication {
        Multi,
        Single
    }
}
