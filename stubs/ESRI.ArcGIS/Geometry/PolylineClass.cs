// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the polyline
// coclass and its coclass-interface name (new Polyline()). Reshape replaces the stretch of the
// line between the first and the last place where the reshape path meets it (both on one path of
// the line) with the path between them.
using System.Linq;
using NetTopologySuite.Operation.OverlayNG;

namespace ESRI.ArcGIS.Geometry
{
    public class PolylineClass : MultipartBase, IPolyline, ISegmentCollection
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPolyline;

        internal override SinglePartBase NewPart() => new PathClass();

        // Planar: overlaps made one, lines split where they cross, and joined end to end into paths.
        public override void Simplify()
        {
            var simple = GeometryBridge.FromNts(GeometryBridge.Merged(OverlayNGRobust.Union(ToNts())), SpatialReference, 1);
            parts.Clear();
            parts.AddRange(((MultipartBase)simple).parts);
        }

        // Zero-length segments removed, and paths joined where exactly two of them meet end to start.
        public void SimplifyNetwork()
        {
            var paths = Parts.Select(p => Curves.Joined(p, 0)).Where(p => p.Count > 1).ToList();
            for (int i = 0; i < paths.Count; i++)
                for (int j = 0; j < paths.Count; j++)
                {
                    var end = paths[i][paths[i].Count - 1];
                    if (i != j && end.Equals2D(paths[j][0]) && paths.Count(p => p[0].Equals2D(end) || p[p.Count - 1].Equals2D(end)) == 2)
                    {
                        paths[i].AddRange(paths[j].Skip(1));
                        paths.RemoveAt(j);
                        i = -1;
                        break;
                    }
                }
            parts.Clear();
            paths.ForEach(AddPart);
        }

        public bool Reshape(IPath reshapePath)
        {
            var path = ((SinglePartBase)reshapePath).Points;
            if (path.Count < 2)
                return false;
            var meets = parts.SelectMany((part, k) => Curves.Intersections(path, part.Points, Tolerance).Select(t => (k, t)))
                .OrderBy(m => m.t.Item1).ToList();
            if (meets.Count < 2)
                return false;
            var first = meets[0];
            var last = meets[meets.Count - 1];
            if (first.k != last.k || last.t.Item1 - first.t.Item1 <= Tolerance)
                return false;
            var points = parts[first.k].Points;
            double a = first.t.Item2, b = last.t.Item2;
            var between = Curves.Sub(new[] { path }, first.t.Item1, last.t.Item1)[0];
            if (a > b)
            {
                (a, b) = (b, a);
                between = Curves.Reversed(between);
            }
            var reshaped = Curves.Joined(Curves.Stretch(points, 0, a).Concat(between).Concat(Curves.Stretch(points, b, Curves.Length(points))), Tolerance);
            points.Clear();
            points.AddRange(reshaped);
            return true;
        }
    }

    public class Polyline : PolylineClass
    {
    }
}
