// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the multipoint coclass.
namespace ESRI.ArcGIS.Geometry
{
    public class MultipointClass : PointCollectionBase, IMultipoint
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryMultipoint;
    }
}
