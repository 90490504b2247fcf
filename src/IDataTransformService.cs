/*
 * Defines a WCF service contract with one operation that takes a byte array and returns another.
 */
using System.Reflection;
using System.ServiceModel;

[ServiceContract]
[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
public interface IDataTransformService
{
    [OperationContract]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    byte[] Transform(byte[] data);
}
