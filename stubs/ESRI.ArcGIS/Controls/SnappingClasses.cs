// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: snapping. The
// snapping environment (the extension a map control's hook helper finds by the engine's class id)
// snaps to the visible feature layers; the feature snap agents of the engine editor snap to their
// feature classes. Both look within a tolerance in pixels and take, in the order point, endpoint,
// vertex, midpoint, intersection, edge, the nearest place of the first kind found (NetTopologySuite
// does the geometry). The snapping feedback draws nothing.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Distance;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Controls
{
    public class SnappingEnvironmentClass : ISnappingEnvironment, IExtension, IPointSnapper
    {
        internal const string ClassId = "{E07B4C52-C894-4558-B8D4-D4050018D1DA}";
        private readonly MapControlClass control;

        internal SnappingEnvironmentClass(MapControlClass control)
        {
            this.control = control;
        }

        public bool Enabled { get; set; } = true;
        public int Tolerance { get; set; } = 10;
        public IPointSnapper PointSnapper => this;

        public esriSnappingType SnappingType { get; set; } = esriSnappingType.esriSnappingTypePoint | esriSnappingType.esriSnappingTypeEndpoint
            | esriSnappingType.esriSnappingTypeVertex | esriSnappingType.esriSnappingTypeEdge;

        public ISnappingResult Snap(IPoint Point)
        {
            if (!Enabled || Point == null)
                return null;
            MapClass map = control.MapObject;
            double tolerance = Tolerance * map.Display.Transformation.Resolution;
            IGeometry around = MapHelper.SearchShape(Point, tolerance);
            IEnumerable<IGeometry> shapes = MapHelper.VisibleFeatureLayers(map).SelectMany(l => MapHelper.Intersecting(l, around)).Select(f => f.Shape);
            Nts.Coordinate c = SnapSearch.Find(shapes, Point, tolerance, SnappingType);
            return c == null ? null : new SnappingResultClass { Location = new PointClass { X = c.X, Y = c.Y, SpatialReference = Point.SpatialReference } };
        }

        /// <summary>
        /// No cached data is kept here, so this does nothing; in the engine it clears the snapper's
        /// cached snapping data.
        /// </summary>
        public void ClearCache()
        {
        }
    }

    public class SnappingResultClass : ISnappingResult
    {
        public IPoint Location { get; internal set; }
    }

    public class SnappingFeedbackClass : ISnappingFeedback
    {
        /// <summary>
        /// These feedback calls ignore all their arguments and have empty bodies; in the engine,
        /// the feedback draws the snapped location on the hooked display, with its snap tip when
        /// displaySnapTip is true.
        /// </summary>
        public void Initialize(object hook, ISnappingEnvironment snappingEnv, bool displaySnapTip)
        {
        }

        public void Update(ISnappingResult result, int hDC)
        {
        }

        public void Refresh(int hDC)
        {
        }
    }

    public class EngineFeatureSnapClass : IEngineFeatureSnapAgent
    {
        public IFeatureClass FeatureClass { get; set; }
        public esriGeometryHitPartType HitType { get; set; }
    }

    // Finds the place to snap to near a point among shapes.
    internal static class SnapSearch
    {
        private static readonly esriSnappingType[] Order =
        {
            esriSnappingType.esriSnappingTypePoint, esriSnappingType.esriSnappingTypeEndpoint, esriSnappingType.esriSnappingTypeVertex,
            esriSnappingType.esriSnappingTypeMidpoint, esriSnappingType.esriSnappingTypeIntersection, esriSnappingType.esriSnappingTypeEdge
        };

        internal static Nts.Coordinate Find(IEnumerable<IGeometry> shapes, IPoint point, double tolerance, esriSnappingType types)
        {
            List<Nts.Geometry> geometries = shapes.Where(s => s != null && !s.IsEmpty).Select(MapHelper.ToNts).ToList();
            Nts.Coordinate p = new Nts.Coordinate(point.X, point.Y);
            List<Nts.LineString> lines = geometries.Where(g => !(g is Nts.IPuntal)).SelectMany(g => LinearComponentExtracter.GetLines(g).Cast<Nts.LineString>()).ToList();
            foreach (esriSnappingType type in Order.Where(t => (types & t) != 0))
            {
                Nts.Coordinate best = Candidates(type, geometries, lines, p, tolerance)
                    .Where(c => c.Distance(p) <= tolerance).OrderBy(c => c.Distance(p)).FirstOrDefault();
                if (best != null)
                    return best;
            }
            return null;
        }

        private static IEnumerable<Nts.Coordinate> Candidates(esriSnappingType type, List<Nts.Geometry> geometries, List<Nts.LineString> lines, Nts.Coordinate p, double tolerance)
        {
            switch (type)
            {
                case esriSnappingType.esriSnappingTypePoint:
                    return geometries.OfType<Nts.IPuntal>().SelectMany(g => ((Nts.Geometry)g).Coordinates);
                case esriSnappingType.esriSnappingTypeEndpoint:
                    return geometries.OfType<Nts.ILineal>().SelectMany(g => LinearComponentExtracter.GetLines((Nts.Geometry)g).Cast<Nts.LineString>())
                        .SelectMany(l => new[] { l.StartPoint.Coordinate, l.EndPoint.Coordinate });
                case esriSnappingType.esriSnappingTypeVertex:
                    return lines.SelectMany(l => l.Coordinates);
                case esriSnappingType.esriSnappingTypeMidpoint:
                    return Segments(lines).Select(s => s.MidPoint);
                case esriSnappingType.esriSnappingTypeIntersection:
                    return Intersections(Segments(lines).Where(s => s.Distance(p) <= tolerance).ToList());
                default:
                    return lines.Select(l => DistanceOp.NearestPoints(l, l.Factory.CreatePoint(p))[0]);
            }
        }

        private static IEnumerable<Nts.LineSegment> Segments(IEnumerable<Nts.LineString> lines)
        {
            foreach (Nts.LineString line in lines)
                for (int i = 1; i < line.NumPoints; i++)
                    yield return new Nts.LineSegment(line.GetCoordinateN(i - 1), line.GetCoordinateN(i));
        }

        private static IEnumerable<Nts.Coordinate> Intersections(List<Nts.LineSegment> segments)
        {
            for (int i = 0; i < segments.Count; i++)
                for (int j = i + 1; j < segments.Count; j++)
                {
                    Nts.Coordinate c = segments[i].Intersection(segments[j]);
                    if (c != null)
                        yield return c;
                }
        }

        // The engine's hit part types of a feature snap agent as snapping types.
        internal static esriSnappingType FromHitType(esriGeometryHitPartType hit)
        {
            esriSnappingType types = esriSnappingType.esriSnappingTypeNone;
            if (((int)hit & (int)esriGeometryHitPartType.esriGeometryPartVertex) != 0)
                types |= esriSnappingType.esriSnappingTypePoint | esriSnappingType.esriSnappingTypeVertex;
            if (((int)hit & (int)esriGeometryHitPartType.esriGeometryPartBoundary) != 0)
                types |= esriSnappingType.esriSnappingTypeEdge;
            return types;
        }
    }
}
