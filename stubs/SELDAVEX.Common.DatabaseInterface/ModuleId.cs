// Stand-in for the SELDAVEX common database-interface library, written from its callers (parts 044 and 045).

using System;

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// The program modules that keep sessions in a common database. No member is 0: a 0 stands for
    /// no module.
    /// </summary>
    public enum ModuleId
    {
        Audiometry = 1,
        Tympanometry,
        Dgn,
        Fra,
        Nviii,
        FraOptical,
        DemoLoaded
    }

    /// <summary>
    /// The module Guid kept in <see cref="ISession.ModuleId"/>. Audiometry and tympanometry have the
    /// Guids that the program's data provider gives its AUD and IMP modules; the other modules have
    /// none here and give an empty Guid. A session of a host's database may also name its module by the
    /// fixed audiometry module Guid that 009 gives such sessions (035's ModulesGuidProvider).
    /// </summary>
    public static class ModuleIdExtensions
    {
        private static readonly Guid Audiometry = new Guid("FAB204EE-4F52-4D9C-BEFF-C452E8A3F392");
        private static readonly Guid Tympanometry = new Guid("2B0A6A49-5B06-4E15-9F2D-AFC4E3F144C4");
        private static readonly Guid AudiometryModule = new Guid("A9184115-8239-4F0F-BAB5-75CFEED14E49");

        public static Guid ToGuid(this ModuleId module)
        {
            switch (module)
            {
                case ModuleId.Audiometry:
                    return Audiometry;
                case ModuleId.Tympanometry:
                    return Tympanometry;
                default:
                    return Guid.Empty;
            }
        }

        /// <summary>
        /// The module of a module Guid; 0 (no module) for a Guid of no known module.
        /// </summary>
        public static ModuleId ToModuleIdEnum(this Guid module)
        {
            if (module == Audiometry || module == AudiometryModule)
            {
                return ModuleId.Audiometry;
            }
            if (module == Tympanometry)
            {
                return ModuleId.Tympanometry;
            }
            return 0;
        }
    }
}
