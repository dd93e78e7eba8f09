// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the parts of
// polylines (paths) and polygons (rings).
using System;

namespace ESRI.ArcGIS.Geometry
{
    public class PathClass : PointCollectionBase, IPath
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPath;
    }

    public class RingClass : PointCollectionBase, IRing, IArea
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryRing;
        public double Area => throw new NotImplementedException("stage 2");
    }
}
