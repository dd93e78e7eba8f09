/*
 * Snapping command whose own code only reports the intersection snapping type through
 * SnappingType; all other behaviour is inherited from BaseSnapCommand2.
 */
using ESRI.ArcGIS.Controls;

namespace Elrozo.Plugin.MapView.Commands
{
    /// <summary>
    /// Elrozo.Plugin.MapView.Commands.IntersectionSnapCommand 交点捕捉“命令”插件
    ///
    /// </summary>
    public class IntersectionSnapCommand : BaseSnapCommand2
    {
        /// <summary>
        /// 交点捕捉类型
        /// </summary>
        public override esriSnappingType SnappingType
        {
            get { return esriSnappingType.esriSnappingTypeIntersection; }
        }

        public IntersectionSnapCommand()
        {
        }
    }
}
