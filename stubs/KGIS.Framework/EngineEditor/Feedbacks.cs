// Stand-in for the host platform (KGIS.Framework.EngineEditor), written for this project: the
// snapping tip drawn beside the sketch, and the feedback that traces along existing lines.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.EngineEditor
{
    public class SnappingSketchFeedback : ISnappingSketchFeedback
    {
        public static bool Enabled { get; set; } = true;

        public void Update(IPoint point, string description) => throw new NotImplementedException("stage 2");
    }

    public class TraceFeedback : IDisplayFeedback
    {
        public List<IPolyline> ListBeTracePolyline { get; set; }
        public IScreenDisplay Display { get; set; }
        public ISymbol Symbol { get; set; }
        public void MoveTo(IPoint Point) => throw new NotImplementedException("stage 2");
        public void Refresh(int hDC) => throw new NotImplementedException("stage 2");
    }
}
