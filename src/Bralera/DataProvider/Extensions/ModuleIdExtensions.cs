/*
 * Maps ModuleId values to the fixed module Guids held in KnownModules. ToGuid uses one switch:
 * twelve ids each return their own Guid, five return KnownModules.Unknown, and any other value,
 * such as an integer cast to ModuleId, throws.
 */
using System;

namespace Bralera.DataProvider.Extensions
{
    public static class ModuleIdExtensions
    {
        /// <summary>
        /// A ModuleId member added without a case here falls through to default and throws
        /// ArgumentOutOfRangeException, so each new member needs a case.
        /// </summary>
        public static Guid ToGuid(this ModuleId module)
        {
            switch (module)
            {
                case ModuleId.AUD:
                    return KnownModules.Aud;
                case ModuleId.IMP:
                    return KnownModules.Imp;
                case ModuleId.TEOAE:
                    return KnownModules.Teoae;
                case ModuleId.DPOAE:
                    return KnownModules.Dpoae;
                case ModuleId.HIT:
                    return KnownModules.Hit;
                case ModuleId.REM:
                    return KnownModules.Rem;
                case ModuleId.VNG:
                    return KnownModules.Vng;
                case ModuleId.VF:
                    return KnownModules.Vf;
                case ModuleId.ABRIS:
                    return KnownModules.Abris;
                case ModuleId.VO:
                    return KnownModules.Vo;
                // ABR maps to KnownModules.Ep; this is the only case where the target's name
                // differs from the id's name.
                case ModuleId.ABR:
                    return KnownModules.Ep;
                case ModuleId.ASSR:
                    return KnownModules.Assr;
                // These ids, including Undefined and ALL, share one result, so their Guids cannot
                // be told apart afterwards.
                case ModuleId.SYNC:
                case ModuleId.OTOREAD:
                case ModuleId.BLN:
                case ModuleId.Undefined:
                case ModuleId.ALL:
                    return KnownModules.Unknown;
                // Reached only by values outside the declared members, because every member has a
                // case above.
                default:
                    throw new ArgumentOutOfRangeException(nameof(module));

            }
        }
    }

    /// <summary>
    /// Fixed module Guids, parsed during the type's static initialisation; the fields are readonly,
    /// so they cannot be reassigned.
    /// </summary>
    internal static class KnownModules
    {
        public static readonly Guid Abris = new Guid("D55BBDBB-6B53-4191-B23C-905AE1639DF4");
        public static readonly Guid Assr = new Guid("A3A84E8B-F8BD-47A8-BD7F-88448D32E763");
        public static readonly Guid Aud = new Guid("FAB204EE-4F52-4D9C-BEFF-C452E8A3F392");
        public static readonly Guid Dpoae = new Guid("9CBCA006-07FF-42C3-8DCA-CBA639D33DCE");
        public static readonly Guid Eng = new Guid("96A99D96-8707-448B-85C6-04567AF661A4");
        public static readonly Guid Ep = new Guid("4ED24978-5638-4A38-B3E9-74A1301AA9B2");
        public static readonly Guid Hit = new Guid("A0AB6810-9B3A-4887-B869-B8841AF77EA7");
        public static readonly Guid Imp = new Guid("2B0A6A49-5B06-4E15-9F2D-AFC4E3F144C4");
        public static readonly Guid Rem = new Guid("C7293566-CE90-4D57-BB83-F1860704C13E");
        public static readonly Guid Teoae = new Guid("0DF98D5C-6AB7-4EF5-A068-F22F59D33E46");
        public static readonly Guid Unknown = new Guid("00000000-0000-0000-0000-000000000000");
        public static readonly Guid Vemp = new Guid("8AF89031-6758-4ECF-B3BA-4947F86EEF1E");
        public static readonly Guid Vf = new Guid("A039385B-D5D2-4A31-AED9-3BF764217682");
        public static readonly Guid Vng = new Guid("EA4B5EDA-ADB5-4404-BB23-7FC7B86B47C4");
        public static readonly Guid Vo = new Guid("3140A0C3-6F55-4976-86DC-AB2D9648DFC7");
    }
}
