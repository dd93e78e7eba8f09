/*
 * Two check kinds, valued 0 and 1.
 */
namespace Elrozo.Plugin.EngineEditor.Unit
{
    public enum CheckTypeEnum
    {
        GeoCheckInfor = 0,
        GeoOverInfor = 1
    }
}
