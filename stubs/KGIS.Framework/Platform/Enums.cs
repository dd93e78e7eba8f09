// Stand-in for the host platform (KGIS.Framework.Platform[.Entity]), written for this project:
// the dictionary kinds (member names as the code and 004's own copy use them) and the system
// kinds.
namespace KGIS.Framework.Platform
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
        KZDDJ = 28,
        CurrentLandUseStatusClassification = 29
    }
}

namespace KGIS.Framework.Platform.Entity
{
    public enum SystemTypeEnum
    {
        KTTG,
        KZPYCJ,
        KZNCYCJ,
        KYTSJC,
        Server,
        数据处理
    }
}
