// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: segments, the
// straight line and the circular arc (built through three points). NetTopologySuite has no true
// curves, so an arc becomes vertices 5 degrees apart when it is added to a path, ring or geometry
// or measured along (its Length is exact).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class SegmentBase : GeometryBase, ISegment
    {
        // The segment's vertices (new copies).
        internal abstract List<Coordinate> Coords();

        public abstract IPoint FromPoint { get; set; }
        public abstract IPoint ToPoint { get; set; }
        public override bool IsEmpty => FromPoint.IsEmpty || ToPoint.IsEmpty;
        internal override int Dimension => 1;
        public virtual double Length => Curves.Length(Coords());
        public bool IsClosed => !IsEmpty && FromPoint.X == ToPoint.X && FromPoint.Y == ToPoint.Y;

        public void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out ICurve outSubcurve) =>
            Path().GetSubcurve(fromDistance, toDistance, asRatio, out outSubcurve);

        /// <summary>
        /// The subcurve comes back as a path of straight chords, whereas the engine returns a
        /// circular arc when it is taken from an arc.
        /// </summary>
        public void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint) =>
            Path().QueryPoint(extension, distanceAlongCurve, asRatio, outPoint);

        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide) =>
            Path().QueryPointAndDistance(extension, inPoint, asRatio, outPoint, ref distanceAlongCurve, ref distanceFromCurve, ref bRightSide);

        internal override NtsGeometry ToNts() => IsEmpty ? GeometryBridge.Factory.CreateLineString() : GeometryBridge.Factory.CreateLineString(Coords().ToArray());

        private PathClass Path()
        {
            var path = new PathClass { SpatialReference = SpatialReference };
            path.Points.AddRange(Coords());
            return path;
        }
    }

    public class LineClass : SegmentBase, ILine
    {
        private Coordinate from = new Coordinate(double.NaN, double.NaN), to = new Coordinate(double.NaN, double.NaN);

        public LineClass()
        {
        }

        internal LineClass(Coordinate from, Coordinate to)
        {
            this.from = from.Copy();
            this.to = to.Copy();
        }

        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryLine;
        public override IPoint FromPoint { get => Point(from); set => from = GeometryBridge.Coord(value); }
        public override IPoint ToPoint { get => Point(to); set => to = GeometryBridge.Coord(value); }
        internal override List<Coordinate> Coords() => new List<Coordinate> { from.Copy(), to.Copy() };
        public override IClone Clone() => new LineClass(from, to) { SpatialReference = SpatialReference };

        private IPoint Point(Coordinate c) => new PointClass { X = c.X, Y = c.Y, SpatialReference = SpatialReference };
    }

    public class CircularArcClass : SegmentBase, ICircularArc, IConstructCircularArc
    {
        private Coordinate from = new Coordinate(double.NaN, double.NaN), middle, to = new Coordinate(double.NaN, double.NaN);

        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryCircularArc;

        // The arc from 'from' through 'middle' to 'to' (a straight line when they are in a row).
        public void ConstructThreePointArc(IPoint from, IPoint middle, IPoint to)
        {
            this.from = GeometryBridge.Coord(from);
            this.middle = GeometryBridge.Coord(middle);
            this.to = GeometryBridge.Coord(to);
        }

        public override IPoint FromPoint
        {
            get => new PointClass { X = from.X, Y = from.Y, SpatialReference = SpatialReference };
            set => from = GeometryBridge.Coord(value);
        }

        public override IPoint ToPoint
        {
            get => new PointClass { X = to.X, Y = to.Y, SpatialReference = SpatialReference };
            set => to = GeometryBridge.Coord(value);
        }

        public override double Length => Circle(out var center, out _, out double sweep) ? center.Distance(from) * Math.Abs(sweep) : from.Distance(to);

        public override IClone Clone()
        {
            var copy = new CircularArcClass { SpatialReference = SpatialReference };
            copy.from = from.Copy();
            copy.middle = middle?.Copy();
            copy.to = to.Copy();
            return copy;
        }

        internal override List<Coordinate> Coords()
        {
            var coords = new List<Coordinate> { from.Copy() };
            if (Circle(out var center, out double start, out double sweep))
            {
                double radius = center.Distance(from);
                // Math.PI / 36 is 5 degrees: a sweep of 1 radian gives 1 / 0.0873, about 11.46,
                // rounded up to 12 steps, so 11 interior vertices join the two ends, 13 in all.
                int steps = (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 36));
                for (int i = 1; i < steps; i++)
                {
                    double angle = start + sweep * i / steps;
                    coords.Add(new Coordinate(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle)));
                }
            }
            coords.Add(to.Copy());
            return coords;
        }

        // The circle through the three points, the angle of 'from' and the signed sweep to 'to'.
        private bool Circle(out Coordinate center, out double start, out double sweep)
        {
            center = null;
            start = sweep = 0;
            if (middle == null || Orientation.Index(from, middle, to) == OrientationIndex.Collinear)
                return false;
            center = Triangle.Circumcentre(from, middle, to);
            start = Math.Atan2(from.Y - center.Y, from.X - center.X);
            double end = Math.Atan2(to.Y - center.Y, to.X - center.X);
            double ccw = (end - start + 4 * Math.PI) % (2 * Math.PI);
            sweep = Orientation.Index(from, middle, to) == OrientationIndex.CounterClockwise ? ccw : ccw - 2 * Math.PI;
            return true;
        }
    }
}
