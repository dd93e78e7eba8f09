// Stand-in for the host platform (KGIS.Framework.EngineEditor), written for this project: the
// sketch-editing contracts and the sketch tools' drawing modes.
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.EngineEditor
{
    public enum DisplayFeedbackMethod
    {
        esriDrawPolyline,
        esriDrawPolygon,
        esriArcByCenterlPoint
    }

    public delegate void DrawEndHandler(object sender, IGeometry geometry);

    public interface ISnappingSketchFeedback
    {
        void Update(IPoint point, string description);
    }

    public interface ISketchGeometry
    {
        IGeometry Geometry { get; }
        EditVertexInfo EditVertexInfo { get; }
        void Update();
        void InsertVertexEdit();
        void DeleteVertexEdit();
        void Deactivate();
    }
}
