// Stand-in for the host platform (KGIS.Framework.EngineEditor), written for this project: the
// base of the sketch tools (new, add, end and delete polygon and polyline sketches with
// rubber-band feedback, three-point arcs, snapping, tracing along existing lines, the feature
// cache). It implements the engine's command and tool itself rather than deriving BaseTool, so
// that ITool.Cursor stays out of the way of WinForms' Cursor in the tools.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace KGIS.Framework.EngineEditor
{
    public abstract class BaseToolCmd : ICommand, ITool
    {
        protected bool m_deactivate = true;
        protected IEngineEditor m_pEditor;
        protected IHookHelper m_pHookHelper;
        protected IMapControlDefault m_pMapControl;
        protected IPoint m_pPointCatched;
        protected IGeometry m_pGeometry;
        protected IRing m_pRing;
        protected IPath m_pPath;
        protected IDisplayFeedback m_pDisplayFeedback;
        protected IDisplayFeedback m_pNewArcFeedback;
        protected TraceFeedback m_pTraceFeedback;
        protected List<IPolyline> m_pListBeTracePolyline;
        protected ISnappingEnvironment m_pSnappingEnv;
        protected IPointSnapper m_pPntSnapper;
        protected ISnappingFeedback m_pSnappingFeedback;
        protected ISnappingSketchFeedback m_pSnappingSketchFeedback;
        protected DisplayFeedbackMethod m_pDisplayFeedbackMethod;
        protected int m_nArcPointCount;

        protected List<IFeatureLayer> ListSelectableLayer { get; set; }
        protected ISketchGeometry SketchGeometry { get; set; }

        public virtual int Bitmap => 0;
        public virtual string Caption => null;
        public virtual string Category => null;
        public virtual bool Checked => false;
        public virtual bool Enabled => throw new NotImplementedException("stage 2");
        public virtual int HelpContextID => 0;
        public virtual string HelpFile => null;
        public virtual string Message => null;
        public virtual string Name => GetType().Name;
        public virtual string Tooltip => null;
        int ITool.Cursor => 0;

        public virtual void OnCreate(object hook) => throw new NotImplementedException("stage 2");
        public virtual void OnClick() => throw new NotImplementedException("stage 2");
        public virtual bool Deactivate() => throw new NotImplementedException("stage 2");
        public virtual bool OnContextMenu(int x, int y) => false;
        public virtual void OnDblClick() => throw new NotImplementedException("stage 2");
        public virtual void OnKeyDown(int keyCode, int shift) => throw new NotImplementedException("stage 2");
        public virtual void OnKeyUp(int keyCode, int shift) => throw new NotImplementedException("stage 2");
        public virtual void OnMouseDown(int button, int shift, int x, int y) => throw new NotImplementedException("stage 2");
        public virtual void OnMouseMove(int button, int shift, int x, int y) => throw new NotImplementedException("stage 2");
        public virtual void OnMouseUp(int button, int shift, int x, int y) => throw new NotImplementedException("stage 2");
        public virtual void Refresh(int hdc) => throw new NotImplementedException("stage 2");
        public virtual void ReStartFeedback() => throw new NotImplementedException("stage 2");

        protected void NewPolyline() => throw new NotImplementedException("stage 2");
        protected void NewPolygon() => throw new NotImplementedException("stage 2");
        protected void AddToFeedback(IPoint point) => throw new NotImplementedException("stage 2");
        protected void AddToFeedback(IPolyline polyline) => throw new NotImplementedException("stage 2");
        protected ICircularArc AddToArcFeedback(IPoint point) => throw new NotImplementedException("stage 2");
        protected IPolyline AddToTraceFeedBack(IPoint point) => throw new NotImplementedException("stage 2");
        protected void AddPointToPolygon(IPoint point) => throw new NotImplementedException("stage 2");
        protected void AddPointToPolyline(IPoint point) => throw new NotImplementedException("stage 2");
        protected void AddSegmentToPolygon(ISegment segment) => throw new NotImplementedException("stage 2");
        protected void AddPolylineToPolygon(IPolyline polyline) => throw new NotImplementedException("stage 2");
        protected void AddPolylineToPolyline(IPolyline polyline) => throw new NotImplementedException("stage 2");
        protected void FillFeatureCache(IPoint point) => throw new NotImplementedException("stage 2");
        protected void GetBeTracedPolyline() => throw new NotImplementedException("stage 2");
        protected void RefreshForeground(IEnvelope envelope = null) => throw new NotImplementedException("stage 2");
        protected IPoint SnappingSketch(IPoint point, ref string description) => throw new NotImplementedException("stage 2");
        protected void EndFeedback() => throw new NotImplementedException("stage 2");
        protected void EndArcFeedback() => throw new NotImplementedException("stage 2");
        protected void EndTraceFeedback() => throw new NotImplementedException("stage 2");
        protected void EndPolygon() => throw new NotImplementedException("stage 2");
        protected void EndPolyline() => throw new NotImplementedException("stage 2");
        protected void EndPolygonPart() => throw new NotImplementedException("stage 2");
        protected void EndPolylinePart() => throw new NotImplementedException("stage 2");
        protected void DeletePolygon() => throw new NotImplementedException("stage 2");
        protected void DeletePolyline() => throw new NotImplementedException("stage 2");
    }
}
