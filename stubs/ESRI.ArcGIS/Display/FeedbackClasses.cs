// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Display), written for this project: the display
// feedbacks (they collect the points they are given and return the geometry on Stop) and their
// coclass-interface names (new NewLineFeedback() ...).
using System;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public class NewEnvelopeFeedbackClass : INewEnvelopeFeedback
    {
        public IScreenDisplay Display { get; set; }
        public ISymbol Symbol { get; set; }
        public void Start(IPoint Point) => throw new NotImplementedException("stage 2");
        public void MoveTo(IPoint Point) => throw new NotImplementedException("stage 2");
        public void Refresh(int hDC) => throw new NotImplementedException("stage 2");
        public IEnvelope Stop() => throw new NotImplementedException("stage 2");
    }

    public class NewEnvelopeFeedback : NewEnvelopeFeedbackClass
    {
    }

    public class NewLineFeedbackClass : INewLineFeedback
    {
        public IScreenDisplay Display { get; set; }
        public ISymbol Symbol { get; set; }
        public void Start(IPoint Point) => throw new NotImplementedException("stage 2");
        public void AddPoint(IPoint Point) => throw new NotImplementedException("stage 2");
        public void MoveTo(IPoint Point) => throw new NotImplementedException("stage 2");
        public void Refresh(int hDC) => throw new NotImplementedException("stage 2");
        public IPolyline Stop() => throw new NotImplementedException("stage 2");
    }

    public class NewLineFeedback : NewLineFeedbackClass
    {
    }

    public class NewPolygonFeedbackClass : INewPolygonFeedback
    {
        public IScreenDisplay Display { get; set; }
        public ISymbol Symbol { get; set; }
        public void Start(IPoint Point) => throw new NotImplementedException("stage 2");
        public void AddPoint(IPoint Point) => throw new NotImplementedException("stage 2");
        public void MoveTo(IPoint Point) => throw new NotImplementedException("stage 2");
        public void Refresh(int hDC) => throw new NotImplementedException("stage 2");
        public IPolygon Stop() => throw new NotImplementedException("stage 2");
    }

    public class NewPolygonFeedback : NewPolygonFeedbackClass
    {
    }

    public class LineMovePointFeedbackClass : ILineMovePointFeedback
    {
        public IScreenDisplay Display { get; set; }
        public ISymbol Symbol { get; set; }
        public void Start(IPolyline Line, int pointIndex, IPoint Point) => throw new NotImplementedException("stage 2");
        public void MoveTo(IPoint Point) => throw new NotImplementedException("stage 2");
        public void Refresh(int hDC) => throw new NotImplementedException("stage 2");
        public IPolyline Stop() => throw new NotImplementedException("stage 2");
    }
}
