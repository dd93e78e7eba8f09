// Stand-in for the host platform (KGIS.Framework.AE), written for this project: spatial
// references of workspaces, and colour conversion.
using System;
using System.Drawing;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.AE
{
    public static class GeoDBAPI
    {
        public static ISpatialReference GetGeoDatasetSpatialReference(IWorkspace workspace) => throw new NotImplementedException("stage 2");
        public static bool SpatialReferenceCompare(ISpatialReference source, ISpatialReference target) => throw new NotImplementedException("stage 2");
    }

    public static class Converter
    {
        public static IRgbColor ToRGBColor(Color color)
        {
            return new RgbColorClass { Red = color.R, Green = color.G, Blue = color.B };
        }
    }
}
