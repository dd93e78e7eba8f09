// Stand-in for the host platform (KGIS.Framework.EngineEditor), written for this project: the
// mark of a point snapped to the sketch, the feedback that traces along existing lines, the
// rubber band of a three-point arc and the arc itself (kept as short chords, 5 degrees each).
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.EngineEditor
{
    public class SnappingSketchFeedback : ISnappingSketchFeedback
    {
        public static bool Enabled { get; set; } = true;

        public IScreenDisplay Display { get; set; }

        // Marks the snapped point; the description of what was snapped is not drawn.
        public void Update(IPoint point, string description)
        {
            if (point != null)
                SketchMath.DrawPoints(Display, new[] { point }, new RgbColorClass { Red = 255, Blue = 255 });
        }
    }

    // A feedback that draws a path given anew on each move, through the engine's line feedback.
    public abstract class PathFeedback : IDisplayFeedback
    {
        private INewLineFeedback line;

        public IScreenDisplay Display { get; set; }
        public ISymbol Symbol { get; set; }

        public abstract void MoveTo(IPoint Point);

        public void Refresh(int hDC) => line?.Refresh(hDC);

        protected void Draw(List<IPoint> points)
        {
            line = new NewLineFeedbackClass { Display = Display };
            if (Symbol != null)
                line.Symbol = Symbol;
            line.Start(points[0]);
            for (int i = 1; i < points.Count - 1; i++)
                line.AddPoint(points[i]);
            line.MoveTo(points[points.Count - 1]);
        }
    }

    /// <summary>
    /// Tracing: Start picks the part of ListBeTracePolyline nearest to the point (within tolerance)
    /// and gives the point on it where the trace starts, or null; TraceTo gives the
    /// way along that part to the point nearest to the next one (round a closed part the shorter
    /// way) and goes on from there; MoveTo shows that way up to the cursor.
    /// </summary>
    public class TraceFeedback : PathFeedback
    {
        private List<IPoint> line;
        private double[] measures;
        private double at;
        private ISpatialReference spatialReference;

        public List<IPolyline> ListBeTracePolyline { get; set; }

        public IPoint Start(IPoint point, double tolerance)
        {
            line = null;
            IPoint start = null;
            foreach (IPolyline polyline in ListBeTracePolyline ?? new List<IPolyline>())
                foreach (List<IPoint> part in SketchMath.Parts(polyline).Where(p => p.Count > 1))
                {
                    IPoint nearest = SketchMath.Nearest(part, point, out double distance, out double measure);
                    if (distance > tolerance)
                        continue;
                    tolerance = distance;
                    start = nearest;
                    line = part;
                    at = measure;
                    spatialReference = polyline.SpatialReference;
                }
            if (line == null)
                return null;
            measures = new double[line.Count];
            for (int k = 1; k < line.Count; k++)
                measures[k] = measures[k - 1] + SketchMath.Distance(line[k - 1], line[k]);
            return start;
        }

        // Null when the point is farther than tolerance from the traced part.
        public IPolyline TraceTo(IPoint point, double tolerance)
        {
            SketchMath.Nearest(line, point, out double distance, out double measure);
            if (distance > tolerance)
                return null;
            IGeometry path = SketchMath.Build(new PolylineClass(), new List<List<IPoint>> { Way(at, measure) });
            path.SpatialReference = spatialReference;
            at = measure;
            return path as IPolyline;
        }

        public override void MoveTo(IPoint Point)
        {
            if (line == null)
                return;
            SketchMath.Nearest(line, Point, out double distance, out double measure);
            Draw(Way(at, measure));
        }

        private List<IPoint> Way(double from, double to)
        {
            double length = measures[measures.Length - 1];
            bool closed = SketchMath.Distance(line[0], line[line.Count - 1]) == 0;
            if (!closed || Math.Abs(to - from) <= length / 2)
                return Along(from, to);
            List<IPoint> way = Along(from, from < to ? 0 : length);
            way.AddRange(Along(from < to ? length : 0, to).Skip(1));
            return way;
        }

        private List<IPoint> Along(double from, double to)
        {
            IEnumerable<int> inside = Enumerable.Range(0, line.Count).Where(k => measures[k] > Math.Min(from, to) && measures[k] < Math.Max(from, to));
            List<IPoint> way = new List<IPoint> { At(from) };
            way.AddRange((from > to ? inside.Reverse() : inside).Select(k => line[k]));
            way.Add(At(to));
            return way;
        }

        private IPoint At(double measure)
        {
            int k = 0;
            while (k < line.Count - 2 && measure > measures[k + 1])
                k++;
            double length = measures[k + 1] - measures[k], t = length == 0 ? 0 : (measure - measures[k]) / length;
            return new PointClass { X = line[k].X + t * (line[k + 1].X - line[k].X), Y = line[k].Y + t * (line[k + 1].Y - line[k].Y) };
        }
    }

    // The arc from the first to the second point of a three-point arc, bent through the cursor.
    internal class ArcFeedback : PathFeedback
    {
        private readonly IPoint from, to;

        public ArcFeedback(IPoint from, IPoint to)
        {
            this.from = from;
            this.to = to;
        }

        public override void MoveTo(IPoint Point) => Draw(CircularArc.Densify(from, Point, to));
    }

    // An arc from one point to another through a third; its curve members are those of its chords.
    internal class CircularArc : ICircularArc
    {
        private readonly IPolyline line;

        public CircularArc(IPoint from, IPoint through, IPoint to)
        {
            Points = Densify(from, through, to);
            line = SketchMath.Build(new PolylineClass(), new List<List<IPoint>> { Points }) as IPolyline;
        }

        public List<IPoint> Points { get; }
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryCircularArc;
        public IEnvelope Envelope => line.Envelope;
        public bool IsEmpty => line.IsEmpty;
        public ISpatialReference SpatialReference { get => line.SpatialReference; set => line.SpatialReference = value; }
        public void Project(ISpatialReference newReferenceSystem) => line.Project(newReferenceSystem);
        public IPoint FromPoint { get => line.FromPoint; set => line.FromPoint = value; }
        public IPoint ToPoint { get => line.ToPoint; set => line.ToPoint = value; }
        public double Length => line.Length;
        public bool IsClosed => line.IsClosed;
        public void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out ICurve outSubcurve) => line.GetSubcurve(fromDistance, toDistance, asRatio, out outSubcurve);
        public void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint) => line.QueryPoint(extension, distanceAlongCurve, asRatio, outPoint);
        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide)
            => line.QueryPointAndDistance(extension, inPoint, asRatio, outPoint, ref distanceAlongCurve, ref distanceFromCurve, ref bRightSide);

        // The points of the arc; a straight segment when the three points are in line.
        public static List<IPoint> Densify(IPoint from, IPoint through, IPoint to)
        {
            List<IPoint> points = new List<IPoint> { new PointClass { X = from.X, Y = from.Y } };
            double bx = through.X - from.X, by = through.Y - from.Y, cx = to.X - from.X, cy = to.Y - from.Y;
            double d = 2 * (bx * cy - by * cx), b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            if (Math.Abs(d) > 1e-9 * (b2 + c2))
            {
                double ux = (cy * b2 - by * c2) / d, uy = (bx * c2 - cx * b2) / d, r = Math.Sqrt(ux * ux + uy * uy);
                double start = Math.Atan2(-uy, -ux);
                double sweep = Turn(Math.Atan2(cy - uy, cx - ux) - start);
                if (Turn(Math.Atan2(by - uy, bx - ux) - start) > sweep)
                    sweep -= 2 * Math.PI;
                int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 36)));
                for (int i = 1; i < n; i++)
                    points.Add(new PointClass { X = from.X + ux + r * Math.Cos(start + sweep * i / n), Y = from.Y + uy + r * Math.Sin(start + sweep * i / n) });
            }
            points.Add(new PointClass { X = to.X, Y = to.Y });
            return points;
        }

        private static double Turn(double angle) => (angle % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
    }
}
