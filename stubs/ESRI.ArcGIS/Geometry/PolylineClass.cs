// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the polyline
// coclass and its coclass-interface name (new Polyline()).
using System;

namespace ESRI.ArcGIS.Geometry
{
    public class PolylineClass : PointCollectionBase, IPolyline
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPolyline;
        public void SimplifyNetwork() => throw new NotImplementedException("stage 2");
    }

    public class Polyline : PolylineClass
    {
    }
}
