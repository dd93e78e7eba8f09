// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Display), written for this project: the interfaces,
// enums and structs its code names, with the engine's inheritance and values.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    /// <summary>
    /// Only two of the engine's raster operation codes are declared here; the engine's enum has
    /// more, such as esriROPXOrPen.
    /// </summary>
    public enum esriRasterOpCode
    {
        esriROPNotXOrPen = 10,
        esriROPCopyPen = 13
    }

    public enum esriScreenCache
    {
        esriNoScreenCache = -1
    }

    public enum esriSimpleLineStyle
    {
        esriSLSSolid = 0,
        esriSLSDash = 1,
        esriSLSDot = 2,
        esriSLSDashDot = 3,
        esriSLSDashDotDot = 4,
        esriSLSNull = 5,
        esriSLSInsideFrame = 6
    }

    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public interface IColor
    {
    }

    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }

    /// <summary>
    /// Only the raster operation is declared here; in the engine, ISymbol also has SetupDC, Draw
    /// and ResetDC for drawing geometries.
    /// </summary>
    public interface ISymbol
    {
        esriRasterOpCode ROP2 { get; set; }
    }

    public interface ILineSymbol
    {
        IColor Color { get; set; }
        double Width { get; set; }
    }

    public interface ISimpleLineSymbol : ILineSymbol
    {
        esriSimpleLineStyle Style { get; set; }
    }

    public interface IFillSymbol
    {
        IColor Color { get; set; }
        ILineSymbol Outline { get; set; }
    }

    public interface ISimpleFillSymbol : IFillSymbol
    {
    }

    public interface IMarkerSymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
    }

    public interface ISimpleMarkerSymbol : IMarkerSymbol
    {
        bool Outline { get; set; }
        IColor OutlineColor { get; set; }
        double OutlineSize { get; set; }
    }

    public interface ITextSymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
    }

    public interface IDisplayTransformation
    {
        tagRECT DeviceFrame { get; }
        IEnvelope VisibleBounds { get; set; }
        IPoint ToMapPoint(int x, int y);
        void FromMapPoint(IPoint mapPoint, out int x, out int y);
    }

    /// <summary>
    /// The engine's IDisplay also draws lines, polygons and text; here a point is the only geometry
    /// it can draw.
    /// </summary>
    public interface IDisplay
    {
        IDisplayTransformation DisplayTransformation { get; }
        int hDC { get; }
        void StartDrawing(int hDC, short cacheID);
        void FinishDrawing();
        void SetSymbol(ISymbol sym);
        void DrawPoint(IGeometry Point);
    }

    public interface IScreenDisplay : IDisplay
    {
        int hWnd { get; }
        void UpdateWindow();
    }

    public interface IDisplayFeedback
    {
        IScreenDisplay Display { get; set; }
        ISymbol Symbol { get; set; }
        void MoveTo(IPoint Point);
        void Refresh(int hDC);
    }

    public interface ILineMovePointFeedback : IDisplayFeedback
    {
        void Start(IPolyline Line, int pointIndex, IPoint Point);
        IPolyline Stop();
    }

    public interface INewEnvelopeFeedback : IDisplayFeedback
    {
        void Start(IPoint Point);
        IEnvelope Stop();
    }

    public interface INewLineFeedback : IDisplayFeedback
    {
        void Start(IPoint Point);
        void AddPoint(IPoint Point);
        IPolyline Stop();
    }

    public interface INewPolygonFeedback : IDisplayFeedback
    {
        void Start(IPoint Point);
        void AddPoint(IPoint Point);
        IPolygon Stop();
    }
}
