// Stand-in for the host platform (KGIS.Framework.AE), written for this project: feature queries
// and geometry helpers the editing tools use.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.AE
{
    public static class FeatureAPI
    {
        public static List<IFeature> Identify(IGeometry geometry, IFeatureLayer layer, double buffer = 0) => throw new NotImplementedException("stage 2");
        public static List<IFeature> Identify2(IGeometry geometry, IFeatureLayer layer) => throw new NotImplementedException("stage 2");
        public static List<IFeature> Snapping(IGeometry geometry, List<IFeatureLayer> layers, double tolerance) => throw new NotImplementedException("stage 2");
        public static bool IsInterSect(IGeometry geometry, IGeometry other) => throw new NotImplementedException("stage 2");
        public static bool IsContains(IGeometry geometry, IGeometry other) => throw new NotImplementedException("stage 2");
        public static IGeometry MergeGeometry(List<IGeometry> geometries) => throw new NotImplementedException("stage 2");
        public static List<IGeometry> PolygonToLine(IGeometry polygon) => throw new NotImplementedException("stage 2");
        public static IGeometry ConstructPolygonFromPolyline(IPolyline polyline) => throw new NotImplementedException("stage 2");
    }
}
