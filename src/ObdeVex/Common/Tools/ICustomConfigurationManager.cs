/*
 * A contract for reading and writing named settings within sections, and for encrypting or
 * decrypting a whole section.
 */
namespace ObdeVex.Common.Tools
{
    public interface ICustomConfigurationManager
    {
        void SetSetting(string sectionName, string name, string value);

        string GetSetting(string sectionName, string name);

        void Encrypt(string sectionName);

        void Decrypt(string sectionName);
    }
}
