// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the members that
// the multi-vertex geometries (polyline, polygon, path, ring, multipoint) share. Vertices are held
// part by part; IPointCollection runs over all vertices of all parts in order, ISegmentCollection
// over the segments between consecutive vertices of each part. Points handed out are copies.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class PointCollectionBase : GeometryBase, IPointCollection, IHitTest
    {
        // The vertex lists themselves: one for a path, ring or multipoint, one per part otherwise.
        internal abstract List<List<Coordinate>> Parts { get; }

        // The list new vertices go to (a multipart geometry makes its first part here).
        internal abstract List<Coordinate> LastPart();

        internal virtual void RemoveEmptyParts()
        {
        }

        public override bool IsEmpty => PointCount == 0;

        public override IEnvelope Envelope
        {
            get
            {
                var envelope = new EnvelopeClass { SpatialReference = SpatialReference };
                var all = Parts.SelectMany(p => p).ToList();
                if (all.Count > 0)
                    envelope.PutCoords(all.Min(c => c.X), all.Min(c => c.Y), all.Max(c => c.X), all.Max(c => c.Y));
                return envelope;
            }
        }

        public override IClone Clone()
        {
            var copy = (PointCollectionBase)Activator.CreateInstance(GetType());
            copy.SpatialReference = SpatialReference;
            copy.CopyPartsFrom(this);
            return copy;
        }

        internal abstract void CopyPartsFrom(PointCollectionBase source);

        public int PointCount => Parts.Sum(p => p.Count);
        public IndexedProperty<IPoint> Point => new IndexedProperty<IPoint>(get_Point);

        public IPoint get_Point(int i)
        {
            var at = Locate(i);
            return NewPoint(at.Item1[at.Item2]);
        }

        public void AddPoint(IPoint inPoint) => LastPart().Add(GeometryBridge.Coord(inPoint));

        public void AddPoint(IPoint inPoint, ref object before, ref object after) => AddPoint(inPoint, before, after);

        // before / after are vertex indices; missing ones append.
        public void AddPoint(IPoint inPoint, object before, object after)
        {
            int? index = before is int b ? b : after is int a ? a + 1 : (int?)null;
            if (index == null)
            {
                AddPoint(inPoint);
                return;
            }
            var at = Locate(index.Value);
            at.Item1.Insert(at.Item2, GeometryBridge.Coord(inPoint));
        }

        public void AddPointCollection(IPointCollection newPoints) => LastPart().AddRange(CoordsOf(newPoints));

        public void InsertPointCollection(int index, IPointCollection newPoints)
        {
            var coords = CoordsOf(newPoints);
            var at = Locate(index);
            at.Item1.InsertRange(at.Item2, coords);
        }

        public void UpdatePoint(int i, IPoint p)
        {
            var at = Locate(i);
            at.Item1[at.Item2] = GeometryBridge.Coord(p);
        }

        public void RemovePoints(int index, int count)
        {
            for (int n = 0; n < count; n++)
            {
                var at = Locate(index);
                at.Item1.RemoveAt(at.Item2);
            }
            RemoveEmptyParts();
        }

        public IndexedProperty<ISegment> Segment => new IndexedProperty<ISegment>(get_Segment);

        public ISegment get_Segment(int i)
        {
            foreach (var points in Parts)
            {
                // This always gives a new straight line between two consecutive stored vertices,
                // whereas the engine returns the segment the curve holds, which can also be a
                // circular arc or a Bézier curve.
                if (i < points.Count - 1)
                    return new LineClass(points[i], points[i + 1]) { SpatialReference = SpatialReference };
                i -= Math.Max(points.Count - 1, 0);
            }
            throw new ArgumentOutOfRangeException(nameof(i));
        }

        // A segment that does not start where the last part ends starts a new part of a polyline
        // or polygon; a path or ring is joined to it by a straight segment.
        public void AddSegment(ISegment inSegment)
        {
            var coords = ((SegmentBase)inSegment).Coords();
            var points = LastPart();
            if (points.Count > 0 && points[points.Count - 1].Distance(coords[0]) <= Tolerance)
                coords.RemoveAt(0);
            else if (points.Count > 0 && this is MultipartBase multipart)
                points = multipart.NewLastPart();
            points.AddRange(coords);
        }

        // The code passes Type.Missing only: the segment is appended.
        public void AddSegment(ISegment inSegment, ref object before, ref object after) => AddSegment(inSegment);

        public IPoint FromPoint
        {
            get => NewPoint(Parts.FirstOrDefault(p => p.Count > 0)?[0]);
            set
            {
                var points = Parts.FirstOrDefault() ?? LastPart();
                if (points.Count < 2)
                    points.Insert(0, GeometryBridge.Coord(value));
                else
                    points[0] = GeometryBridge.Coord(value);
            }
        }

        public IPoint ToPoint
        {
            get => NewPoint(Parts.LastOrDefault(p => p.Count > 0)?.Last());
            set
            {
                var points = LastPart();
                if (points.Count < 2)
                    points.Add(GeometryBridge.Coord(value));
                else
                    points[points.Count - 1] = GeometryBridge.Coord(value);
            }
        }

        public double Length => Curves.Length(Parts);

        public bool IsClosed => Parts.Count > 0 && Parts.All(p => p.Count > 1 && p[0].Equals2D(p[p.Count - 1]));

        public void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out ICurve outSubcurve)
        {
            double length = Length, from = Math.Min(fromDistance, toDistance), to = Math.Max(fromDistance, toDistance);
            if (asRatio)
            {
                from *= length;
                to *= length;
            }
            var pieces = Curves.Sub(Parts, Math.Max(from, 0), Math.Min(to, length));
            if (this is MultipartBase)
            {
                var polyline = new PolylineClass { SpatialReference = SpatialReference };
                pieces.ForEach(p => polyline.AddPart(p));
                outSubcurve = polyline;
            }
            else
            {
                var path = new PathClass { SpatialReference = SpatialReference };
                path.Points.AddRange(pieces.SelectMany(p => p));
                outSubcurve = path;
            }
        }

        // Only esriNoExtension is used: the point is held to the curve's ends.
        public void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint)
        {
            var c = Curves.PointAt(Parts, asRatio ? distanceAlongCurve * Length : distanceAlongCurve);
            SetPoint(outPoint, c);
        }

        /// <summary>
        /// The extension argument is ignored and the nearest point is always taken on the curve
        /// itself, whereas the engine can measure against a tangent extension of the curve's ends
        /// when asked to.
        /// </summary>
        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide)
        {
            var near = Curves.Nearest(Parts, GeometryBridge.Coord(inPoint));
            if (near.Part < 0)
                return;
            SetPoint(outPoint, near.Point);
            distanceAlongCurve = asRatio ? near.Along / Length : near.Along;
            distanceFromCurve = near.Distance;
            bRightSide = near.RightSide;
        }

        // A new vertex where the point (or, projected, its nearest point) lies on the curve. At an
        // existing vertex nothing is split, and newSegmentIndex gives that vertex. newSegmentIndex
        // is the index, within its part, of the vertex that starts the new segment.
        public void SplitAtPoint(IPoint splitPoint, bool projectOnto, bool createPart, out bool SplitHappened,
            out int newPartIndex, out int newSegmentIndex)
        {
            var near = Curves.Nearest(Parts, GeometryBridge.Coord(splitPoint));
            SplitHappened = false;
            newPartIndex = Math.Max(near.Part, 0);
            newSegmentIndex = near.Segment;
            if (near.Part < 0)
                return;
            var points = Parts[near.Part];
            if (points.Count == 1 || near.Point.Distance(points[near.Segment]) <= Tolerance)
                return;
            newSegmentIndex = near.Segment + 1;
            if (near.Point.Distance(points[newSegmentIndex]) <= Tolerance)
                return;
            points.Insert(newSegmentIndex, projectOnto ? near.Point : GeometryBridge.Coord(splitPoint));
            SplitHappened = true;
            if (createPart && this is PolylineClass polyline)
            {
                polyline.InsertPart(near.Part + 1, points.Skip(newSegmentIndex).Select(c => c.Copy()));
                points.RemoveRange(newSegmentIndex + 1, points.Count - newSegmentIndex - 1);
                newPartIndex = near.Part + 1;
                newSegmentIndex = 0;
            }
        }

        // The nearest vertex, or the nearest point of a segment, within the search radius. The
        // segment index is counted within the part (the vertex index for a vertex hit).
        public bool HitTest(IPoint QueryPoint, double searchRadius, esriGeometryHitPartType geometryPart, IPoint hitPoint,
            ref double hitDistance, ref int hitPartIndex, ref int hitSegmentIndex, ref bool bRightSide)
        {
            var q = GeometryBridge.Coord(QueryPoint);
            var best = new CurveLocation { Part = -1, Distance = double.PositiveInfinity };
            var parts = Parts;
            for (int k = 0; k < parts.Count; k++)
            {
                if (geometryPart == esriGeometryHitPartType.esriGeometryPartVertex)
                {
                    for (int i = 0; i < parts[k].Count; i++)
                        if (parts[k][i].Distance(q) < best.Distance)
                            best = new CurveLocation { Part = k, Segment = i, Point = parts[k][i].Copy(), Distance = parts[k][i].Distance(q) };
                }
                else if (geometryPart == esriGeometryHitPartType.esriGeometryPartBoundary)
                {
                    var near = Curves.Nearest(new[] { parts[k] }, q);
                    if (near.Part == 0 && near.Distance < best.Distance)
                    {
                        best = near;
                        best.Part = k;
                    }
                }
            }
            // Only vertex and boundary hits are tested here, so any other esriGeometryHitPartType,
            // such as esriGeometryPartMidpoint or esriGeometryPartEndpoint, leaves no candidate
            // and gives false, whereas the engine tests those parts too.
            if (best.Part < 0 || best.Distance > searchRadius)
                return false;
            SetPoint(hitPoint, best.Point);
            hitDistance = best.Distance;
            hitPartIndex = best.Part;
            hitSegmentIndex = best.Segment;
            bRightSide = best.RightSide;
            return true;
        }

        internal override NetTopologySuite.Geometries.Geometry ToNts()
        {
            var lines = Parts.Where(p => p.Count > 1).Select(p => GeometryBridge.Factory.CreateLineString(p.Select(c => c.Copy()).ToArray())).ToArray();
            return lines.Length == 1 ? (NetTopologySuite.Geometries.Geometry)lines[0] : GeometryBridge.Factory.CreateMultiLineString(lines);
        }

        internal override int Dimension => 1;

        private Tuple<List<Coordinate>, int> Locate(int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index));
            foreach (var points in Parts)
            {
                if (index < points.Count)
                    return Tuple.Create(points, index);
                index -= points.Count;
            }
            if (index > 0)
                throw new ArgumentOutOfRangeException(nameof(index));
            var last = LastPart();
            return Tuple.Create(last, last.Count);
        }

        private static List<Coordinate> CoordsOf(IPointCollection points) =>
            points is PointCollectionBase own ? own.Parts.SelectMany(p => p).Select(c => c.Copy()).ToList()
                : Enumerable.Range(0, points.PointCount).Select(i => GeometryBridge.Coord(points.get_Point(i))).ToList();

        private IPoint NewPoint(Coordinate c) => c == null ? new PointClass { SpatialReference = SpatialReference }
            : new PointClass { X = c.X, Y = c.Y, SpatialReference = SpatialReference };

        private void SetPoint(IPoint point, Coordinate c)
        {
            point.X = c.X;
            point.Y = c.Y;
            point.SpatialReference = SpatialReference;
        }
    }
}
