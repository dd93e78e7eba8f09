/*
 * Field type codes, each set to an explicit number, with gaps between the numbers.
 */
namespace Elrozo.Mobile.Shape2KOTool
{
    public enum eFieldType
    {
        shpBoolean = 1, shpInteger = 3, shpLong = 4,
        shpSingle = 6, shpDouble = 7, shpDate = 8, shpText = 10, shpMemo = 12,
        shpNumeric = 19, shpFloat = 20
    }

}
