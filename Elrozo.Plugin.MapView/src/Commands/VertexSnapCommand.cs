/*
 * Snapping command whose own code only reports the vertex snapping type through SnappingType;
 * everything else comes from BaseSnapCommand2.
 */
using ESRI.ArcGIS.Controls;

namespace Elrozo.Plugin.MapView.Commands
{
    /// <summary>
    /// Elrozo.Plugin.MapView.Commands.VertexSnapCommand 折点捕捉“命令”插件
    ///
    /// </summary>
    public class VertexSnapCommand : BaseSnapCommand2
    {
        /// <summary>
        /// 折点捕捉类型
        /// </summary>
        public override esriSnappingType SnappingType
        {
            get { return esriSnappingType.esriSnappingTypeVertex; }
        }

        public VertexSnapCommand()
        {
        }
    }
}
