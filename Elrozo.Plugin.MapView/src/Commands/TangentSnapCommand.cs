/*
 * Snapping command whose own code only reports the tangent snapping type through SnappingType;
 * everything else comes from BaseSnapCommand2.
 */
using ESRI.ArcGIS.Controls;

namespace Elrozo.Plugin.MapView.Commands
{
    /// <summary>
    /// Elrozo.Plugin.MapView.Commands.TangentSnapCommand 切点捕捉“命令”插件
    ///
    /// </summary>
    public class TangentSnapCommand : BaseSnapCommand2
    {
        /// <summary>
        /// 切点捕捉类型
        /// </summary>
        public override esriSnappingType SnappingType
        {
            get { return esriSnappingType.esriSnappingTypeTangent; }
        }

        public TangentSnapCommand()
        {
        }
    }
}
