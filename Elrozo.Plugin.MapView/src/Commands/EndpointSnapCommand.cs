/*
 * A snap command whose only change to BaseSnapCommand2 is to report endpoint snapping as its type.
 */
using ESRI.ArcGIS.Controls;

namespace Elrozo.Plugin.MapView.Commands
{
    /// <summary>
    /// 切换为端点捕捉模式
    /// </summary>
    public class EndpointSnapCommand : BaseSnapCommand2
    {
        public override esriSnappingType SnappingType
        {
            get { return esriSnappingType.esriSnappingTypeEndpoint; }
        }
    }
}
