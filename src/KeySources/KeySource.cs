/*
 * Names the three sources a key can come from: Inbuilt, ExternalAssembly and HDD.
 */
using System.Reflection;

namespace KeySources
{
    public enum KeySource
    {
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)] Inbuilt,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)] ExternalAssembly,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)] HDD
    }
}
