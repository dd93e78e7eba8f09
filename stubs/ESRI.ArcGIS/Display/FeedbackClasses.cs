// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Display), written for this project: the display
// feedbacks and their coclass-interface names (new NewLineFeedback() ...). They collect the points
// they are given (Start, AddPoint, MoveTo) and build the geometry on Stop; they draw nothing.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public abstract class FeedbackBase
    {
        public IScreenDisplay Display { get; set; }
        public ISymbol Symbol { get; set; }

        public void Refresh(int hDC)
        {
        }

        internal static IPoint Copy(IPoint p) => new PointClass { X = p.X, Y = p.Y, SpatialReference = p.SpatialReference };
    }

    public class NewEnvelopeFeedbackClass : FeedbackBase, INewEnvelopeFeedback
    {
        private IPoint start, current;

        public void Start(IPoint Point) => start = current = Copy(Point);
        public void MoveTo(IPoint Point) => current = Copy(Point);

        public IEnvelope Stop()
        {
            if (start == null)
                return null;
            // A click without a drag gives an empty envelope.
            IEnvelope envelope = start.X == current.X && start.Y == current.Y ? new EnvelopeClass() : new EnvelopeClass
            {
                XMin = System.Math.Min(start.X, current.X), XMax = System.Math.Max(start.X, current.X),
                YMin = System.Math.Min(start.Y, current.Y), YMax = System.Math.Max(start.Y, current.Y),
                SpatialReference = start.SpatialReference
            };
            start = current = null;
            return envelope;
        }
    }

    public class NewEnvelopeFeedback : NewEnvelopeFeedbackClass
    {
    }

    // The points added so far; the mouse position given by MoveTo only follows them.
    public abstract class NewPointsFeedback : FeedbackBase
    {
        private IPointCollection points;

        public void Start(IPoint Point)
        {
            points = NewGeometry();
            points.AddPoint(Copy(Point));
        }

        public void AddPoint(IPoint Point) => points?.AddPoint(Copy(Point));

        public void MoveTo(IPoint Point)
        {
        }

        protected IGeometry StopPoints()
        {
            IPointCollection result = points;
            points = null;
            return result as IGeometry;
        }

        protected abstract IPointCollection NewGeometry();
    }

    public class NewLineFeedbackClass : NewPointsFeedback, INewLineFeedback
    {
        public IPolyline Stop() => StopPoints() as IPolyline;
        protected override IPointCollection NewGeometry() => new PolylineClass();
    }

    public class NewLineFeedback : NewLineFeedbackClass
    {
    }

    public class NewPolygonFeedbackClass : NewPointsFeedback, INewPolygonFeedback
    {
        public IPolygon Stop()
        {
            IPolygon polygon = StopPoints() as IPolygon;
            polygon?.Close();
            return polygon;
        }

        protected override IPointCollection NewGeometry() => new PolygonClass();
    }

    public class NewPolygonFeedback : NewPolygonFeedbackClass
    {
    }

    // Moves one vertex of a copy of the line.
    public class LineMovePointFeedbackClass : FeedbackBase, ILineMovePointFeedback
    {
        private IPolyline line;
        private int index;

        public void Start(IPolyline Line, int pointIndex, IPoint Point)
        {
            line = (IPolyline)((IClone)Line).Clone();
            index = pointIndex;
        }

        public void MoveTo(IPoint Point) => (line as IPointCollection)?.UpdatePoint(index, Copy(Point));

        public IPolyline Stop()
        {
            IPolyline result = line;
            line = null;
            return result;
        }
    }
}
