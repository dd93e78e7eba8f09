// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: measuring along the
// vertex lists of curves (all parts in order, distances running on from part to part), which
// ICurve, IPolycurve, IHitTest and the reshape of lines and rings are computed with.
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    internal struct CurveLocation
    {
        public int Part, Segment;
        public Coordinate Point;
        public double Along, Distance;
        public bool RightSide;
    }

    internal static class Curves
    {
        internal static double Length(List<Coordinate> points)
        {
            double length = 0;
            for (int i = 1; i < points.Count; i++)
                length += points[i - 1].Distance(points[i]);
            return length;
        }

        internal static double Length(IList<List<Coordinate>> parts) => parts.Sum(Length);

        // The point of the curves nearest to p, with its part, segment (within the part) and
        // distance along all parts.
        internal static CurveLocation Nearest(IList<List<Coordinate>> parts, Coordinate p)
        {
            var best = new CurveLocation { Part = -1, Distance = double.PositiveInfinity };
            double offset = 0;
            for (int k = 0; k < parts.Count; k++)
            {
                var points = parts[k];
                if (points.Count == 1 && points[0].Distance(p) < best.Distance)
                    best = new CurveLocation { Part = k, Point = points[0].Copy(), Along = offset, Distance = points[0].Distance(p) };
                for (int i = 1; i < points.Count; i++)
                {
                    var segment = new LineSegment(points[i - 1], points[i]);
                    var c = segment.ClosestPoint(p);
                    if (c.Distance(p) < best.Distance)
                        best = new CurveLocation
                        {
                            Part = k, Segment = i - 1, Point = c, Along = offset + points[i - 1].Distance(c), Distance = c.Distance(p),
                            RightSide = segment.OrientationIndex(p) == (int)OrientationIndex.Clockwise
                        };
                    offset += segment.Length;
                }
            }
            return best;
        }

        // The point at a distance along the curves, held to their ends.
        internal static Coordinate PointAt(IList<List<Coordinate>> parts, double along)
        {
            Coordinate last = null;
            foreach (var points in parts)
                for (int i = 1; i < points.Count; i++)
                {
                    double length = points[i - 1].Distance(points[i]);
                    if (along <= length)
                        return new LineSegment(points[i - 1], points[i]).PointAlong(length > 0 ? Math.Max(along, 0) / length : 0);
                    along -= length;
                    last = points[i];
                }
            return (last ?? parts.FirstOrDefault(p => p.Count > 0)?[0])?.Copy();
        }

        // The pieces of the curves between two distances along them, one per part they cross.
        internal static List<List<Coordinate>> Sub(IList<List<Coordinate>> parts, double from, double to)
        {
            var pieces = new List<List<Coordinate>>();
            double offset = 0;
            foreach (var points in parts)
            {
                double length = Length(points);
                double lo = Math.Max(from, offset), hi = Math.Min(to, offset + length);
                if (points.Count > 1 && (hi > lo || (hi == lo && from == to && pieces.Count == 0)))
                {
                    var piece = new List<Coordinate> { PointAt(new[] { points }, lo - offset) };
                    double at = 0;
                    for (int i = 1; i < points.Count - 1; i++)
                    {
                        at += points[i - 1].Distance(points[i]);
                        if (at > lo - offset && at < hi - offset)
                            piece.Add(points[i].Copy());
                    }
                    piece.Add(PointAt(new[] { points }, hi - offset));
                    pieces.Add(piece);
                }
                offset += length;
            }
            return pieces;
        }

        // The stretch of one vertex list between two distances along it (none when they meet).
        internal static List<Coordinate> Stretch(List<Coordinate> points, double from, double to) =>
            from < to ? Sub(new[] { points }, from, to)[0] : new List<Coordinate>();

        // Where a path meets a curve: (distance along the path, distance along the curve, point).
        // The path's ends count when they lie within the tolerance of the curve.
        internal static List<Tuple<double, double, Coordinate>> Intersections(List<Coordinate> path, List<Coordinate> curve, double tolerance)
        {
            var found = new List<Tuple<double, double, Coordinate>>();
            var intersector = new RobustLineIntersector();
            double alongPath = 0;
            for (int i = 1; i < path.Count; i++)
            {
                double alongCurve = 0;
                for (int j = 1; j < curve.Count; j++)
                {
                    intersector.ComputeIntersection(path[i - 1], path[i], curve[j - 1], curve[j]);
                    for (int k = 0; k < intersector.IntersectionNum; k++)
                    {
                        var c = intersector.GetIntersection(k);
                        found.Add(Tuple.Create(alongPath + path[i - 1].Distance(c), alongCurve + curve[j - 1].Distance(c), c));
                    }
                    alongCurve += curve[j - 1].Distance(curve[j]);
                }
                alongPath += path[i - 1].Distance(path[i]);
            }
            foreach (var end in new[] { Tuple.Create(0.0, path[0]), Tuple.Create(alongPath, path[path.Count - 1]) })
            {
                var near = Nearest(new[] { curve }, end.Item2);
                if (near.Distance <= tolerance)
                    found.Add(Tuple.Create(end.Item1, near.Along, near.Point));
            }
            return found;
        }

        internal static List<Coordinate> Reversed(List<Coordinate> points) => Enumerable.Reverse(points).ToList();

        // Consecutive vertices closer than the tolerance collapse into one.
        internal static List<Coordinate> Joined(IEnumerable<Coordinate> points, double tolerance)
        {
            var joined = new List<Coordinate>();
            foreach (var c in points)
                if (joined.Count == 0 || joined[joined.Count - 1].Distance(c) > tolerance)
                    joined.Add(c);
            return joined;
        }
    }
}
