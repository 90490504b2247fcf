namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// Differenctiates between tympanometer and audiometer module.
    /// </summary>
    public enum ModuleType
    {
        /// <summary>
        /// Not the same type as DatabaseProviders.ModuleType; this one tells the test kinds apart.
        /// </summary>
        AudiometryTone,
        AudiometrySpeech,
        ImmitanceTymp,
        ImmitanceReflex,
        Database
    }
}
