/*
 * Declares a per-test-type parser that checks whether bytes or objects are supported and converts
 * between byte arrays and test objects.
 */
namespace ObdeVex.Model.TestDataParser
{
    public interface IAmpliTestParser
    {
        TestType TestType { get; }
        bool CanParse(byte[] data);       
        bool CanSerialize(object test);
        byte[] Serialize(object test);
        bool TryGetTestSourceType(byte[] data, ref TestSourceType testSourceType);
        bool TryParse<T>(byte[] data, out T test);
    }
}
