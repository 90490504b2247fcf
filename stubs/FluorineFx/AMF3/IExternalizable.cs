// Stand-in for the FluorineFx library, written from its callers (part 037, ObdeVexDomain).

namespace FluorineFx.AMF3
{
    /// <summary>
    /// A class that writes and reads its own AMF3 content. The writer sends its traits with the
    /// externalizable flag and the class name; the reader makes an instance by that name and
    /// calls ReadExternal.
    /// </summary>
    public interface IExternalizable
    {
        void ReadExternal(IDataInput input);
        void WriteExternal(IDataOutput output);
    }
}
