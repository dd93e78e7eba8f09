// Stand-in for the host platform (KGIS.Framework.AE), written for this project: spatial
// references of workspaces, and colour conversion.
using System.Drawing;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.AE
{
    public static class GeoDBAPI
    {
        // The spatial reference of the workspace's first feature class (or, with none at the top,
        // of its first feature dataset); null for no workspace or no such dataset.
        public static ISpatialReference GetGeoDatasetSpatialReference(IWorkspace workspace)
        {
            if (workspace == null)
                return null;
            IDataset dataset = workspace.get_Datasets(esriDatasetType.esriDTFeatureClass)?.Next()
                ?? workspace.get_Datasets(esriDatasetType.esriDTFeatureDataset)?.Next();
            return (dataset as IGeoDataset)?.SpatialReference;
        }

        // The same coordinate system: equal WKT (whitespace and letter case aside), or equal names
        // where there is no WKT.
        public static bool SpatialReferenceCompare(ISpatialReference source, ISpatialReference target)
        {
            if (source == null || target == null)
                return source == target;
            string sourceWkt = Wkt(source), targetWkt = Wkt(target);
            if (sourceWkt != null && targetWkt != null)
                return string.Equals(sourceWkt, targetWkt, System.StringComparison.OrdinalIgnoreCase);
            return string.Equals(source.Name, target.Name, System.StringComparison.OrdinalIgnoreCase);
        }

        private static string Wkt(ISpatialReference spatialReference)
        {
            string wkt = null;
            int bytes;
            (spatialReference as IESRISpatialReferenceGEN)?.ExportToESRISpatialReference(out wkt, out bytes);
            return string.IsNullOrWhiteSpace(wkt) ? null : Regex.Replace(wkt, @"\s+", string.Empty);
        }
    }

    public static class Converter
    {
        public static IRgbColor ToRGBColor(Color color)
        {
            return new RgbColorClass { Red = color.R, Green = color.G, Blue = color.B };
        }
    }
}
