/*
 * Snapping command whose own code only reports the point snapping type through SnappingType;
 * everything else comes from BaseSnapCommand2.
 */
using ESRI.ArcGIS.Controls;

namespace Elrozo.Plugin.MapView.Commands
{
    /// <summary>
    /// Elrozo.Plugin.MapView.Commands.PointSnapCommand 点捕捉“命令”插件
    ///
    /// </summary>
    public class PointSnapCommand : BaseSnapCommand2
    {
        /// <summary>
        /// 点捕捉类型
        /// </summary>
        public override esriSnappingType SnappingType
        {
            get { return esriSnappingType.esriSnappingTypePoint; }
        }

        public PointSnapCommand()
        {
        }
    }
}
