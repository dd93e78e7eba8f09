/*
 * Switches edge snapping on and off, reusing all toggle and checked-state logic from
 * BaseSnapCommand2.
 */
namespace Elrozo.Plugin.MapView.Commands
{
    using ESRI.ArcGIS.Controls;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.SystemUI;
    using ESRI.ArcGIS.ADF.BaseClasses;
    using KGIS.Framework.Maps;
    using KGIS.Framework.Utils;
    using Elrozo.Plugin.MapView.Interface;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;

    public class BoundarySnapCommand : BaseSnapCommand2
    {
        public override esriSnappingType SnappingType => esriSnappingType.esriSnappingTypeEdge;
    }
}
