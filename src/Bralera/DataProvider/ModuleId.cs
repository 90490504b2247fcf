/*
 * Module identifiers. Apart from Undefined (0) and ALL (-1), each value is a multiple of 65536;
 * for example, TEOAE = 3 × 65536 = 196608.
 */
namespace Bralera.DataProvider
{
    public enum ModuleId
    {
        Undefined = 0,
        AUD = 65536,
        IMP = 131072,
        TEOAE = 196608,
        DPOAE = 262144,
        HIT = 327680,
        REM = 393216,
        VNG = 458752,
        VF = 589824,
        ABRIS = 655360,
        VO = 720896,
        ABR = 786432,
        ASSR = 851968,
        SYNC = 917504,
        OTOREAD = 983040,
        BLN = 1048576,
        ALL = -1
    }
}
