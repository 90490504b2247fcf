using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Reflection;

[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
[ServiceContract]
public interface IBlobService
{
    /// <summary>
    /// Each call carries one whole byte array each way; WCF rejects messages above the binding's
    /// size quota.
    /// </summary>
    [OperationContract]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    byte[] Exchange(byte[] data);
}
