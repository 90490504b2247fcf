/*
 * Exposes a readable and writable default username for registration data.
 */
namespace ObdeVex.Model
{
    public interface IRegistrationDataProvider
    {
        string DefaultUsername { get; set; }
    }
}
