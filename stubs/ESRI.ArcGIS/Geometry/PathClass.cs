// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the parts of
// polylines (paths) and polygons (rings), and the single vertex list they and multipoints keep.
// IRing.Reshape replaces the stretch of the ring between the first and the last place where the
// reshape path meets it with the path, keeping the longer stretch of the old ring (and its
// orientation).
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class SinglePartBase : PointCollectionBase
    {
        internal readonly List<Coordinate> Points = new List<Coordinate>();

        internal override List<List<Coordinate>> Parts => new List<List<Coordinate>> { Points };

        internal override List<Coordinate> LastPart() => Points;

        internal override void CopyPartsFrom(PointCollectionBase source) => Points.AddRange(source.Parts.SelectMany(p => p).Select(c => c.Copy()));
    }

    public class PathClass : SinglePartBase, IPath, ISegmentCollection
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPath;
    }

    public class RingClass : SinglePartBase, IRing, ISegmentCollection, IArea
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryRing;

        // Clockwise rings count positive, as exterior rings do in the engine.
        public double Area => Closed.Count < 4 ? 0 : NetTopologySuite.Algorithm.Area.OfRingSigned(Closed.ToArray());

        internal List<Coordinate> Closed => Points.Count > 0 && !Points[0].Equals2D(Points[Points.Count - 1])
            ? Points.Concat(new[] { Points[0].Copy() }).ToList() : Points;

        internal override NetTopologySuite.Geometries.Geometry ToNts() => Closed.Count < 2 ? GeometryBridge.Factory.CreateLineString()
            : GeometryBridge.Factory.CreateLineString(Closed.Select(c => c.Copy()).ToArray());

        public bool Reshape(IPath reshapePath)
        {
            var path = ((SinglePartBase)reshapePath).Points;
            var ring = Closed;
            double length = Curves.Length(ring);
            if (path.Count < 2 || length == 0)
                return false;
            var meets = Curves.Intersections(path, ring, Tolerance).OrderBy(t => t.Item1).ToList();
            if (meets.Count < 2)
                return false;
            double a = meets[0].Item2, b = meets[meets.Count - 1].Item2;
            if (System.Math.Abs(b - a) <= Tolerance || length - System.Math.Abs(b - a) <= Tolerance)
                return false;
            var between = Curves.Sub(new[] { path }, meets[0].Item1, meets[meets.Count - 1].Item1)[0];
            if (a > b)
            {
                (a, b) = (b, a);
                between = Curves.Reversed(between);
            }
            var kept = b - a >= length / 2
                ? Curves.Stretch(ring, a, b).Concat(Curves.Reversed(between))
                : Curves.Stretch(ring, b, length).Concat(Curves.Stretch(ring, 0, a)).Concat(between);
            var reshaped = Curves.Joined(kept, Tolerance);
            if (reshaped[0].Distance(reshaped[reshaped.Count - 1]) <= Tolerance)
                reshaped.RemoveAt(reshaped.Count - 1);
            reshaped.Add(reshaped[0].Copy());
            double area = Area;
            Points.Clear();
            Points.AddRange(reshaped);
            if (Area * area < 0)
                Points.Reverse();
            return true;
        }
    }
}
