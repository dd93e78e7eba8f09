// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the graphic elements
// and the invalid area; they only hold their settings.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class LineElementClass : ILineElement, IElement
    {
        public IGeometry Geometry { get; set; }
        public ILineSymbol Symbol { get; set; }
    }

    // As in the engine, a new marker element holds a point (an empty one).
    public class MarkerElementClass : IMarkerElement, IElement
    {
        public IGeometry Geometry { get; set; } = new PointClass();
        public IMarkerSymbol Symbol { get; set; }
    }

    public class TextElementClass : ITextElement, IElement
    {
        public IGeometry Geometry { get; set; }
        public string Text { get; set; }
        public ITextSymbol Symbol { get; set; }
        public bool ScaleText { get; set; }
    }

    public class InvalidAreaClass : IInvalidArea
    {
    }
}
