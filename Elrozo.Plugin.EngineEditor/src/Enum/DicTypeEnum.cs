/*
 * Lists dictionary kinds by short code. The values are explicit and run from 0 to 28 in
 * declaration order, so moving a member does not change its number.
 */
namespace Elrozo.Plugin.EngineEditor.Enum
{
    public enum DicTypeEnum
    {
        QSDM = 0,
        DLBM = 1,
        KZDLX = 2,
        BSLX = 3,
        BZLX = 4,
        JXLX = 5,
        JXXZ = 6,
        DGXLX = 7,
        PDJB = 8,
        QLXZ = 9,
        QSXZ = 10,
        QLLX = 11,
        TBXHLX = 12,
        ZZSX = 13,
        KFYQLX = 14,
        BHQLXDM = 15,
        CZCJGKYD = 16,
        GDLX = 17,
        SF = 18,
        GDDB = 19,
        JBNTLX = 20,
        ZLDJDM = 21,
        PZWJSLX = 22,
        LSYDYTFL = 23,
        LSYDJTXMYTFL = 24,
        PZNZYXMYWLX = 25,
        STBHHXLX = 26,
        WJMHDLYXZ = 27,
        KZDDJ = 28
    }
}
