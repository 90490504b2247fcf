/*
 * Groups fixed manufacture IDs with application GUIDs and module GUIDs for the audiometry and
 * tympanometry modules; the GUID fields are public, static and not readonly, so any code can
 * reassign them.
 */
namespace Bralera.Common.Services
{
    public static class ModulesGuidProvider
    {
        public enum ModuleManufactureId
        {
            AMPAud = 8781825, AMPTymp = 8781826
        }

        public static string AudiometryAppGuid = "bd91a6e8-c24a-4640-8975-8f015e641c5a";

        public static string TympAppGuid = "a2872213-f82d-43d3-afce-5314c8b3780f";

        public static string AudiometryModuleGuid = "A9184115-8239-4F0F-BAB5-75CFEED14E49";

        public static string TympModuleGuid = "0E8BA75E-88AA-47FD-B29B-9548278BA3C7";
    }
}
