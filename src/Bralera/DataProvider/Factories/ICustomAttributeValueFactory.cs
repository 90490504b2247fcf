/*
 * Creates a custom attribute value for a given patient, attribute and value string.
 */
namespace Bralera.DataProvider.Factories
{
    public interface ICustomAttributeValueFactory
    {
        ICustomAttributeValue Create(IPatient patient, ICustomAttribute customAttribute, string value);
    }
}
