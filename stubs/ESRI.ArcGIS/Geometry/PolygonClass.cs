// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the polygon
// coclass and its coclass-interface name (new Polygon()).
using System;

namespace ESRI.ArcGIS.Geometry
{
    public class PolygonClass : PointCollectionBase, IPolygon4, IArea
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPolygon;
        public int ExteriorRingCount => throw new NotImplementedException("stage 2");
        public void Close() => throw new NotImplementedException("stage 2");
        public void SimplifyPreserveFromTo() => throw new NotImplementedException("stage 2");
        public IGeometryBag ExteriorRingBag => throw new NotImplementedException("stage 2");
        public IGeometryBag get_InteriorRingBag(IRing exteriorRing) => throw new NotImplementedException("stage 2");
        public double Area => throw new NotImplementedException("stage 2");
    }

    public class Polygon : PolygonClass
    {
    }
}
