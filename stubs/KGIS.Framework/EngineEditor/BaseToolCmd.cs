// Stand-in for the host platform (KGIS.Framework.EngineEditor), written for this project: the
// base of the sketch tools (new, add, end and delete polygon and polyline sketches with
// rubber-band feedback, three-point arcs, snapping to the sketch, tracing along existing lines, the
// feature cache). It implements the engine's command and tool itself rather than deriving BaseTool,
// so that ITool.Cursor stays out of the way of WinForms' Cursor in the tools.
//
// The drawing mode the tools read (m_pDisplayFeedbackMethod) is that of the sketch in progress;
// with none, the one chosen with the L (polyline) or P (polygon) key since the tool was last
// activated, else the kind of the target layer (polyline for a line layer, polygon otherwise).
// Keys: A makes the next segment a three-point arc (click its end, then a point it passes
// through; A again cancels), Enter finishes the sketch as a double click does, Backspace or Esc
// deletes it; a right click takes back the last vertex.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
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
        protected int m_nArcPointCount;

        private DisplayFeedbackMethod? chosenMethod;
        private bool arcNext;
        private IPoint arcFrom, arcTo;
        private readonly List<IFeature> featureCache = new List<IFeature>();

        protected List<IFeatureLayer> ListSelectableLayer { get; set; }
        protected ISketchGeometry SketchGeometry { get; set; }

        protected DisplayFeedbackMethod m_pDisplayFeedbackMethod
        {
            get
            {
                if (arcNext)
                    return DisplayFeedbackMethod.esriArcByCenterlPoint;
                if (m_pGeometry != null)
                    return m_pGeometry is IPolygon ? DisplayFeedbackMethod.esriDrawPolygon : DisplayFeedbackMethod.esriDrawPolyline;
                IFeatureClass target = (m_pEditor as IEngineEditLayers)?.TargetLayer?.FeatureClass;
                return chosenMethod ?? (target?.ShapeType == esriGeometryType.esriGeometryPolyline ? DisplayFeedbackMethod.esriDrawPolyline : DisplayFeedbackMethod.esriDrawPolygon);
            }
        }

        public virtual int Bitmap => 0;
        public virtual string Caption => null;
        public virtual string Category => null;
        public virtual bool Checked => false;
        public virtual bool Enabled => m_pEditor != null && m_pEditor.EditState == esriEngineEditState.esriEngineStateEditing;
        public virtual int HelpContextID => 0;
        public virtual string HelpFile => null;
        public virtual string Message => null;
        public virtual string Name => GetType().Name;
        public virtual string Tooltip => null;
        int ITool.Cursor => 0;

        // A sketch is under way (the host enables the sketch commands by it).
        public bool HasSketch => m_pGeometry != null;

        public virtual void OnCreate(object hook)
        {
            m_pHookHelper = new HookHelperClass { Hook = hook };
            m_pMapControl = hook as IMapControlDefault;
            m_pEditor = new EngineEditorClass();
            IExtensionManager extensions = (m_pHookHelper as IHookHelper2).ExtensionManager;
            m_pSnappingEnv = extensions?.FindExtension(new UIDClass { Value = "{E07B4C52-C894-4558-B8D4-D4050018D1DA}" }) as ISnappingEnvironment;
            if (m_pSnappingEnv != null)
            {
                m_pPntSnapper = m_pSnappingEnv.PointSnapper;
                m_pSnappingFeedback = new SnappingFeedbackClass();
                m_pSnappingFeedback.Initialize(hook, m_pSnappingEnv, true);
            }
            m_pSnappingSketchFeedback = new SnappingSketchFeedback { Display = m_pHookHelper.ActiveView?.ScreenDisplay };
        }

        public virtual void OnClick()
        {
        }

        public virtual bool Deactivate()
        {
            ClearSketch();
            chosenMethod = null;
            RefreshForeground();
            return m_deactivate;
        }

        public virtual bool OnContextMenu(int x, int y) => false;

        public virtual void OnDblClick()
        {
        }

        public virtual void OnKeyDown(int keyCode, int shift)
        {
            switch (keyCode)
            {
                case 8:
                case 27:
                    ClearSketch();
                    RefreshForeground();
                    break;
                case 13:
                    OnDblClick();
                    break;
                case 65:
                    bool arc = !arcNext && m_pGeometry != null;
                    EndArcFeedback();
                    arcNext = arc;
                    break;
                case 76:
                case 80:
                    if (m_pGeometry == null)
                        chosenMethod = keyCode == 76 ? DisplayFeedbackMethod.esriDrawPolyline : DisplayFeedbackMethod.esriDrawPolygon;
                    break;
            }
        }

        public virtual void OnKeyUp(int keyCode, int shift)
        {
        }

        public virtual void OnMouseDown(int button, int shift, int x, int y)
        {
        }

        public virtual void OnMouseMove(int button, int shift, int x, int y)
        {
        }

        public virtual void OnMouseUp(int button, int shift, int x, int y)
        {
            IPointCollection points = m_pGeometry as IPointCollection;
            if (button != 2 || points == null)
                return;
            if (points.PointCount <= 1)
                ClearSketch();
            else
            {
                points.RemovePoints(points.PointCount - 1, 1);
                ReStartFeedback();
                SketchGeometry?.Update();
            }
            RefreshForeground();
        }

        public virtual void Refresh(int hdc)
        {
        }

        public virtual void ReStartFeedback()
        {
        }

        protected void NewPolyline() => NewSketch(new PolylineClass());

        protected void NewPolygon() => NewSketch(new PolygonClass());

        protected void AddToFeedback(IPoint point)
        {
            if (m_pDisplayFeedback is INewPolygonFeedback polygonFeedback)
                polygonFeedback.AddPoint(point);
            else if (m_pDisplayFeedback is INewLineFeedback lineFeedback)
                lineFeedback.AddPoint(point);
            else if (m_pGeometry is IPolygon)
            {
                polygonFeedback = new NewPolygonFeedbackClass { Display = m_pHookHelper.ActiveView.ScreenDisplay };
                polygonFeedback.Start(point);
                m_pDisplayFeedback = polygonFeedback;
            }
            else
            {
                lineFeedback = new NewLineFeedbackClass { Display = m_pHookHelper.ActiveView.ScreenDisplay };
                lineFeedback.Start(point);
                m_pDisplayFeedback = lineFeedback;
            }
        }

        protected void AddToFeedback(IPolyline polyline)
        {
            IPointCollection points = polyline as IPointCollection;
            for (int i = 0; i < points.PointCount; i++)
                AddToFeedback(points.get_Point(i));
        }

        // The first two points are the arc's start and end; the third, a point it passes through,
        // gives the arc and ends the arc mode.
        protected ICircularArc AddToArcFeedback(IPoint point)
        {
            switch (m_nArcPointCount++)
            {
                case 0:
                    arcFrom = new PointClass { X = point.X, Y = point.Y };
                    return null;
                case 1:
                    arcTo = new PointClass { X = point.X, Y = point.Y };
                    m_pNewArcFeedback = new ArcFeedback(arcFrom, arcTo) { Display = m_pHookHelper.ActiveView.ScreenDisplay };
                    return null;
                default:
                    CircularArc arc = new CircularArc(arcFrom, point, arcTo) { SpatialReference = m_pGeometry?.SpatialReference };
                    EndArcFeedback();
                    return arc;
            }
        }

        // During a trace, the way along the traced line to the point. Otherwise, or when the point
        // is off that line, the point becomes a vertex, and a trace starts there (the vertex put on
        // the line) when one of m_pListBeTracePolyline passes within 10 pixels.
        protected IPolyline AddToTraceFeedBack(IPoint point)
        {
            IPolyline way = m_pTraceFeedback?.TraceTo(point, Tolerance());
            if (way != null)
                return way;
            TraceFeedback trace = new TraceFeedback { ListBeTracePolyline = m_pListBeTracePolyline, Display = m_pHookHelper.ActiveView.ScreenDisplay };
            IPoint start = trace.Start(point, Tolerance());
            m_pTraceFeedback = start != null ? trace : null;
            AddToFeedback(start ?? point);
            AddVertex(start ?? point);
            return null;
        }

        protected void AddPointToPolygon(IPoint point) => AddVertex(point);

        protected void AddPointToPolyline(IPoint point) => AddVertex(point);

        // An arc comes as its chords, which the rubber band follows too (the tools add its end).
        protected void AddSegmentToPolygon(ISegment segment)
        {
            List<IPoint> points = segment is CircularArc arc ? arc.Points : new List<IPoint> { segment.FromPoint, segment.ToPoint };
            AddPoints(points);
            for (int i = m_pDisplayFeedback == null ? 0 : 1; i < points.Count - 1; i++)
                AddToFeedback(points[i]);
        }

        protected void AddPolylineToPolygon(IPolyline polyline) => AddPoints(SketchMath.Parts(polyline).SelectMany(p => p).ToList());

        protected void AddPolylineToPolyline(IPolyline polyline) => AddPoints(SketchMath.Parts(polyline).SelectMany(p => p).ToList());

        // The features of ListSelectableLayer within a view-sized square round the point.
        protected void FillFeatureCache(IPoint point)
        {
            featureCache.Clear();
            IEnvelope view = m_pHookHelper.ActiveView.Extent;
            double half = System.Math.Max(view.XMax - view.XMin, view.YMax - view.YMin) / 2;
            ISpatialFilter filter = new SpatialFilterClass
            {
                Geometry = new EnvelopeClass { XMin = point.X - half, XMax = point.X + half, YMin = point.Y - half, YMax = point.Y + half, SpatialReference = view.SpatialReference },
                SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects
            };
            foreach (IFeatureLayer layer in ListSelectableLayer ?? new List<IFeatureLayer>())
            {
                IFeatureCursor cursor = layer.FeatureClass?.Search(filter, false);
                for (IFeature feature = cursor?.NextFeature(); feature != null; feature = cursor.NextFeature())
                    featureCache.Add(feature);
            }
        }

        // The lines of the cached features (a polygon's boundary), for tracing.
        protected void GetBeTracedPolyline()
        {
            m_pListBeTracePolyline = new List<IPolyline>();
            foreach (IFeature feature in featureCache)
            {
                IGeometry shape = feature.ShapeCopy;
                IPolyline line = shape is IPolygon ? (shape as ITopologicalOperator).Boundary as IPolyline : shape as IPolyline;
                if (line != null)
                    m_pListBeTracePolyline.Add(line);
            }
        }

        protected void RefreshForeground(IEnvelope envelope = null)
        {
            m_pHookHelper?.ActiveView?.PartialRefresh(esriViewDrawPhase.esriViewForeground, null, envelope);
        }

        // Snaps to a vertex, else an edge, of the sketch itself within 10 pixels; null when neither.
        protected IPoint SnappingSketch(IPoint point, ref string description)
        {
            IPoint edge = null;
            double tolerance = Tolerance(), edgeDistance = tolerance;
            foreach (List<IPoint> part in SketchMath.Parts(m_pGeometry))
            {
                foreach (IPoint vertex in part)
                    if (SketchMath.Distance(vertex, point) <= tolerance)
                    {
                        description = "草图节点";
                        return new PointClass { X = vertex.X, Y = vertex.Y, SpatialReference = point.SpatialReference };
                    }
                IPoint nearest = SketchMath.Nearest(part, point, out double distance, out double measure);
                if (part.Count > 1 && distance <= edgeDistance)
                {
                    edge = nearest;
                    edgeDistance = distance;
                }
            }
            if (edge != null)
                description = "草图边";
            return edge;
        }

        protected void EndFeedback()
        {
            m_pDisplayFeedback = null;
        }

        protected void EndArcFeedback()
        {
            m_pNewArcFeedback = null;
            m_nArcPointCount = 0;
            arcNext = false;
        }

        protected void EndTraceFeedback()
        {
            m_pTraceFeedback = null;
        }

        // Ending a part (or the sketch) makes the next vertex start a new part.
        protected void EndPolygon() => m_pRing = null;

        protected void EndPolyline() => m_pPath = null;

        protected void EndPolygonPart() => m_pRing = null;

        protected void EndPolylinePart() => m_pPath = null;

        protected void DeletePolygon()
        {
            if (m_pGeometry is IPolygon)
                ClearSketch();
        }

        protected void DeletePolyline()
        {
            if (m_pGeometry is IPolyline)
                ClearSketch();
        }

        private void NewSketch(IGeometry geometry)
        {
            m_pGeometry = geometry;
            m_pRing = null;
            m_pPath = null;
            SketchGeometry = new SketchGeometry(geometry, m_pHookHelper.FocusMap?.SpatialReference, false) { Display = m_pHookHelper.ActiveView.ScreenDisplay };
        }

        // Appends to the sketch's current part, or starts a new part when none is open.
        private void AddVertex(IPoint point)
        {
            IGeometryCollection parts = m_pGeometry as IGeometryCollection;
            if (parts == null || point == null)
                return;
            IPoint vertex = new PointClass { X = point.X, Y = point.Y, SpatialReference = m_pGeometry.SpatialReference };
            bool polygon = m_pGeometry is IPolygon;
            if ((polygon ? m_pRing == null : m_pPath == null) || parts.GeometryCount == 0)
            {
                IPointCollection part = polygon ? (IPointCollection)new RingClass() : new PathClass();
                part.AddPoint(vertex);
                parts.AddGeometry(part as IGeometry);
            }
            else
                (m_pGeometry as IPointCollection).AddPoint(vertex);
            IGeometry last = parts.get_Geometry(parts.GeometryCount - 1);
            if (polygon)
                m_pRing = last as IRing;
            else
                m_pPath = last as IPath;
        }

        // A traced way or an arc is joined on without repeating the sketch's last vertex.
        private void AddPoints(List<IPoint> points)
        {
            IPointCollection sketch = m_pGeometry as IPointCollection;
            for (int i = 0; i < points.Count; i++)
                if (i > 0 || sketch == null || sketch.PointCount == 0 || SketchMath.Distance(sketch.get_Point(sketch.PointCount - 1), points[i]) > 0)
                    AddVertex(points[i]);
        }

        private void ClearSketch()
        {
            EndFeedback();
            EndArcFeedback();
            EndTraceFeedback();
            m_pGeometry = null;
            m_pRing = null;
            m_pPath = null;
            SketchGeometry?.Deactivate();
            SketchGeometry = null;
        }

        // 10 pixels in map units.
        private double Tolerance()
        {
            IDisplayTransformation transformation = m_pHookHelper.ActiveView.ScreenDisplay.DisplayTransformation;
            int pixels = transformation.DeviceFrame.right - transformation.DeviceFrame.left;
            return pixels <= 0 ? 0 : 10 * (transformation.VisibleBounds.XMax - transformation.VisibleBounds.XMin) / pixels;
        }
    }
}
