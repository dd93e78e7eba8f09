/*
 * Snapping command whose own code only overrides SnappingType to report the midpoint type;
 * everything else is inherited from BaseSnapCommand2.
 */
namespace Elrozo.Plugin.MapView.Commands
{
    using ESRI.ArcGIS.Controls;

    /// <summary>
    /// Elrozo.Plugin.MapView.Commands.MidpointSnapCommand 中点捕捉“命令”插件
    ///
    /// </summary>
    public class MidpointSnapCommand : BaseSnapCommand2
    {
        public override esriSnappingType SnappingType
        {
            get { return esriSnappingType.esriSnappingTypeMidpoint; }
        }

        public MidpointSnapCommand()
        {
        }
    }
}
