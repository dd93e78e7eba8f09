// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: polygon
// construction from lines, and the enumerator over the shapes of a selection.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Operation.Polygonize;
using Coordinate = NetTopologySuite.Geometries.Coordinate;
using GeometryFactory = NetTopologySuite.Geometries.GeometryFactory;
using IPolygonal = NetTopologySuite.Geometries.IPolygonal;
using LineString = NetTopologySuite.Geometries.LineString;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using NtsPolygon = NetTopologySuite.Geometries.Polygon;

namespace ESRI.ArcGIS.Geodatabase
{
    public class FeatureConstructionClass : IFeatureConstruction
    {
        private static readonly GeometryFactory Factory = new GeometryFactory();

        // New polygon features for the areas that the given lines close, alone or with the edges of
        // the class's polygons within the bounds: the faces of NetTopologySuite's polygonizer over
        // the noded linework that have a given line on their boundary and that no polygon of the
        // class already covers. A line's end within the tolerance of an edge is carried just past
        // it, so that the noding finds the crossing (the overshoot is a dangle, which the polygonizer
        // drops). The new features come back as a selection set.
        public void AutoCompleteFromGeometries(IFeatureClass pFeatureClass, IEnvelope processingBounds, IEnumGeometry pGeometries,
            IInvalidArea invalidArea, double clusterTolerance, IWorkspace selectionWorkspace, out ISelectionSet ppRowSet)
        {
            var featureClass = (FeatureClass)pFeatureClass;
            List<NtsGeometry> polygons = featureClass.Query(new SpatialFilterClass { Geometry = processingBounds })
                .Select(featureClass.ShapeOf).Where(p => p is IPolygonal).ToList();
            NtsGeometry edges = Factory.BuildGeometry(polygons.Select(p => p.Boundary)).Union();
            var lines = new List<NtsGeometry>();
            pGeometries.Reset();
            for (IGeometry geometry = pGeometries.Next(); geometry != null; geometry = pGeometries.Next())
            {
                NtsGeometry line = FeatureClass.ToNts(geometry);
                line = line is IPolygonal ? line.Boundary : line;
                for (int i = 0; i < line.NumGeometries; i++)
                    lines.Add(Extend((LineString)line.GetGeometryN(i), edges, clusterTolerance));
            }
            NtsGeometry sketch = Factory.BuildGeometry(lines).Union();
            var polygonizer = new Polygonizer();
            polygonizer.Add(sketch.Union(edges));
            ppRowSet = new Carto.LayerSelectionSet(featureClass);
            foreach (NtsPolygon face in polygonizer.GetPolygons())
            {
                NtsGeometry inside = face.InteriorPoint;
                if (!OnBoundary(face, sketch, clusterTolerance) || polygons.Any(p => p.Covers(inside)))
                    continue;
                IFeature feature = featureClass.CreateFeature();
                feature.Shape = GeometryBridge.FromNts(face, featureClass.SpatialReference);
                feature.Store();
                ppRowSet.Add(feature.OID);
            }
        }

        private static LineString Extend(LineString line, NtsGeometry edges, double tolerance)
        {
            if (edges.IsEmpty || line.NumPoints < 2 || line.IsClosed)
                return line;
            Coordinate[] points = line.Coordinates.ToArray();
            foreach (int end in new[] { 0, points.Length - 1 })
            {
                Coordinate tip = points[end], before = points[end == 0 ? 1 : end - 1];
                double length = tip.Distance(before);
                if (length > 0 && DistanceOp.Distance(edges, Factory.CreatePoint(tip)) <= tolerance)
                {
                    double f = 2 * tolerance / length;
                    points[end] = new Coordinate(tip.X + (tip.X - before.X) * f, tip.Y + (tip.Y - before.Y) * f);
                }
            }
            return Factory.CreateLineString(points);
        }

        // Whether a stretch of the face's boundary lies on the lines.
        private static bool OnBoundary(NtsPolygon face, NtsGeometry lines, double tolerance)
        {
            foreach (LineString ring in new[] { face.Shell }.Concat(face.Holes))
                for (int i = 1; i < ring.NumPoints; i++)
                {
                    Coordinate a = ring.GetCoordinateN(i - 1), b = ring.GetCoordinateN(i);
                    if (lines.IsWithinDistance(Factory.CreatePoint(new Coordinate((a.X + b.X) / 2, (a.Y + b.Y) / 2)), tolerance))
                        return true;
                }
            return false;
        }
    }

    // Bound to a selection set, gives copies of the shapes of its features.
    public class EnumFeatureGeometryClass : IEnumGeometryBind, IEnumGeometry
    {
        private readonly List<IGeometry> shapes = new List<IGeometry>();
        private int position;

        public void BindGeometrySource(IQueryFilter outputFilter, object Source)
        {
            shapes.Clear();
            position = 0;
            ((ISelectionSet)Source).Search(outputFilter, false, out ICursor cursor);
            for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
                shapes.Add(((IFeature)row).ShapeCopy);
        }

        public IGeometry Next() => position < shapes.Count ? shapes[position++] : null;
        public void Reset() => position = 0;
    }
}
