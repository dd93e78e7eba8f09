// Stand-in for the host platform (KGIS.Framework.AE), written for this project: feature queries
// and geometry helpers the editing tools use, computed through the engine's spatial filters and
// topological and proximity operators. Distances and tolerances are in map units.
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.AE
{
    public static class FeatureAPI
    {
        // The layer's features (its definition query applies) that the geometry, widened by
        // buffer, intersects.
        public static List<IFeature> Identify(IGeometry geometry, IFeatureLayer layer, double buffer = 0)
        {
            var features = new List<IFeature>();
            if (geometry == null || geometry.IsEmpty || layer?.FeatureClass == null)
                return features;
            ISpatialFilter filter = new SpatialFilterClass
            {
                Geometry = buffer > 0 ? ((ITopologicalOperator)geometry).Buffer(buffer) : geometry,
                SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects
            };
            IFeatureCursor cursor = layer.Search(filter, false);
            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
                features.Add(feature);
            return features;
        }

        // The layer's features whose shape holds the geometry (a click inside a polygon, not
        // merely near it).
        public static List<IFeature> Identify2(IGeometry geometry, IFeatureLayer layer)
        {
            return Identify(geometry, layer).FindAll(f => IsContains(f.Shape, geometry));
        }

        // The features of the layers within tolerance of the geometry.
        public static List<IFeature> Snapping(IGeometry geometry, List<IFeatureLayer> layers, double tolerance)
        {
            var features = new List<IFeature>();
            foreach (IFeatureLayer layer in layers)
                features.AddRange(Identify(geometry, layer, tolerance));
            return features;
        }

        // Whether the two meet; a point counts as on the other geometry within the engine's
        // default XY tolerance (0.001 map units), as a snapped point lies on its line.
        public static bool IsInterSect(IGeometry geometry, IGeometry other)
        {
            if (geometry == null || other == null || geometry.IsEmpty || other.IsEmpty)
                return false;
            if (geometry is IPoint point && other is IProximityOperator proximity)
            {
                IPoint nearest = proximity.ReturnNearestPoint(point, esriSegmentExtension.esriNoExtension);
                double dx = nearest.X - point.X, dy = nearest.Y - point.Y;
                return dx * dx + dy * dy <= XYTolerance * XYTolerance;
            }
            IGeometry result = ((ITopologicalOperator)geometry).Intersect(other, LowestDimension(geometry, other));
            return result != null && !result.IsEmpty;
        }

        // Whether other lies wholly inside geometry (boundaries may touch): nothing of it is left
        // outside.
        public static bool IsContains(IGeometry geometry, IGeometry other)
        {
            if (geometry == null || other == null || geometry.IsEmpty || other.IsEmpty)
                return false;
            IGeometry outside = ((ITopologicalOperator)other).Difference(geometry);
            return outside == null || outside.IsEmpty;
        }

        // The union of the geometries; null for none.
        public static IGeometry MergeGeometry(List<IGeometry> geometries)
        {
            IGeometry merged = null;
            foreach (IGeometry geometry in geometries)
            {
                if (geometry == null || geometry.IsEmpty)
                    continue;
                merged = merged == null ? geometry : ((ITopologicalOperator)merged).Union(geometry);
            }
            return merged;
        }

        // The polygon's rings, each as a polyline.
        public static List<IGeometry> PolygonToLine(IGeometry polygon)
        {
            var lines = new List<IGeometry>();
            if (!(polygon is IPolygon) || polygon.IsEmpty)
                return lines;
            IGeometryCollection paths = ((ITopologicalOperator)polygon).Boundary as IGeometryCollection;
            for (int i = 0; i < paths.GeometryCount; i++)
            {
                IGeometryCollection line = new PolylineClass();
                line.AddGeometry(paths.get_Geometry(i));
                ((IGeometry)line).SpatialReference = polygon.SpatialReference;
                lines.Add((IGeometry)line);
            }
            return lines;
        }

        // The polygon whose boundary the polyline is: each closed path becomes a ring, and a ring
        // inside another makes a hole (the rings are combined by symmetric difference).
        public static IGeometry ConstructPolygonFromPolyline(IPolyline polyline)
        {
            IGeometry result = null;
            IGeometryCollection paths = polyline as IGeometryCollection;
            for (int i = 0; i < paths.GeometryCount; i++)
            {
                IPointCollection ring = new PolygonClass();
                ring.AddPointCollection(paths.get_Geometry(i) as IPointCollection);
                ((IPolygon)ring).Close();
                ((IGeometry)ring).SpatialReference = polyline.SpatialReference;
                ((ITopologicalOperator)ring).Simplify();
                if (result == null)
                {
                    result = (IGeometry)ring;
                    continue;
                }
                IGeometry common = ((ITopologicalOperator)result).Intersect((IGeometry)ring, esriGeometryDimension.esriGeometry2Dimension);
                result = ((ITopologicalOperator)((ITopologicalOperator)result).Union((IGeometry)ring)).Difference(common);
            }
            return result;
        }

        private const double XYTolerance = 0.001;

        private static esriGeometryDimension LowestDimension(IGeometry a, IGeometry b)
        {
            int dimension = System.Math.Min(Dimension(a), Dimension(b));
            return dimension == 0 ? esriGeometryDimension.esriGeometry0Dimension
                : dimension == 1 ? esriGeometryDimension.esriGeometry1Dimension
                : esriGeometryDimension.esriGeometry2Dimension;
        }

        private static int Dimension(IGeometry geometry)
        {
            return geometry is IPoint || geometry is IMultipoint ? 0 : geometry is IPolyline ? 1 : 2;
        }
    }
}
