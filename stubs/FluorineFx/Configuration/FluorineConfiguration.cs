// Stand-in for the FluorineFx library, written from its callers (part 007, ObdeVexModel).

using System.Collections.Generic;

namespace FluorineFx.Configuration
{
    /// <summary>
    /// The process-wide FluorineFx settings.
    /// </summary>
    public class FluorineConfiguration
    {
        public static FluorineConfiguration Instance { get; } = new FluorineConfiguration();

        public FluorineSettings FluorineSettings { get; } = new FluorineSettings();
    }

    public class FluorineSettings
    {
        public ClassMappingCollection ClassMappings { get; } = new ClassMappingCollection();
    }

    /// <summary>
    /// Pairs of a .NET type name and the class name the remote side uses for it. AMF3 objects go on
    /// the wire under the remote name and are read back as the .NET type.
    /// </summary>
    public class ClassMappingCollection
    {
        private readonly Dictionary<string, string> toCustom = new Dictionary<string, string>();
        private readonly Dictionary<string, string> toType = new Dictionary<string, string>();

        /// <summary>
        /// Adding a type again replaces its earlier mapping.
        /// </summary>
        public void Add(string type, string customClass)
        {
            lock (toCustom)
            {
                toCustom[type] = customClass;
                toType[customClass] = type;
            }
        }

        internal string GetCustomClass(string type)
        {
            lock (toCustom)
            {
                return toCustom.TryGetValue(type, out string customClass) ? customClass : type;
            }
        }

        internal string GetType(string customClass)
        {
            lock (toCustom)
            {
                return toType.TryGetValue(customClass, out string type) ? type : customClass;
            }
        }
    }
}
