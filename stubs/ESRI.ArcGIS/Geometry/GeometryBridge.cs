// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the bridge between
// the stand-in's geometries and NetTopologySuite, which the other stand-in areas use too.
using System;
using NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    internal static class GeometryBridge
    {
        internal static NetTopologySuite.Geometries.Geometry ToNts(IGeometry geometry) => throw new NotImplementedException("stage 2");

        internal static IGeometry FromNts(NetTopologySuite.Geometries.Geometry geometry, ISpatialReference spatialReference) => throw new NotImplementedException("stage 2");

        // WKT of a .prj file; null or empty gives the unknown coordinate system.
        internal static ISpatialReference SpatialReferenceFromWkt(string wkt) => throw new NotImplementedException("stage 2");

        internal static string WktOf(ISpatialReference spatialReference) => throw new NotImplementedException("stage 2");
    }
}
