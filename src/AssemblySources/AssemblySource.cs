using System.Reflection;

namespace AssemblySources
{
    /// <summary>
    /// No explicit values, so Inbuilt is 0, also an unset field's default.
    /// </summary>
    enum AssemblySource
    {
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Inbuilt,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        ExternalAssembly,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        HDD
    }
}
