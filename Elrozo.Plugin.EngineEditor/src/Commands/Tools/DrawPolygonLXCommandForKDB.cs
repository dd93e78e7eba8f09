/*
 * An editing tool that builds a polygon or polyline sketch from mouse clicks, with snapping,
 * tracing along existing features and three-click circular arcs, and then writes the result into
 * the editor's target layer. OnMouseDown adds vertices, traced polylines or arcs to the sketch and
 * feedback fields inherited from BaseToolCmd, and OnMouseMove keeps the snapped cursor point and
 * the rubber-band feedback current. A double click runs FinishSketch, which closes and simplifies
 * the sketch, hands it to DrawGeometry, raises OnDrawEnd and then resets the sketch fields.
 * DrawGeometry checks node density and the layer's spatial domain. Inside one edit operation it
 * then cuts the drawn shape out of overlapped features, stores the new feature and splits
 * multipart results through SplitMultipartFeature.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using KGIS.Framework.AE;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using Elrozo.Plugin.EngineEditor.Common;
using Elrozo.PluginServiceInterface;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    /// <summary>  
    /// 绘制 零星面 要素
    /// </summary>  
    [ProgId("Elrozo.Plugin.DrawPolygonLXCommandForKDB")]
    [Guid("00000000-0000-0000-0000-578713728888")]
    public class DrawPolygonLXCommandForKDB : BaseToolCmd
    {
        /// <summary>
        /// 识别图形节点
        /// </summary>
        public VerificationOfFeatureNodeDensity density { get; set; }

        /// <summary>  
        /// 构造函数
        /// </summary>  
        public DrawPolygonLXCommandForKDB() : base()
        {
        }

        /// <summary>  
        /// 初始化  
        /// </summary>  
        /// <param name="hook"></param>  
        public override void OnCreate(object hook)
        {
            // The sketch geometry, feedback objects, snapping environment, editor and hook helper
            // used throughout are inherited fields; this override adds nothing to their setup.
            base.OnCreate(hook);
        }

        /// <summary>  
        /// 活动视图元素已经被删除时  
        /// </summary>  
        /// <param name="Item"></param>  
        private void ActiveViewEvents_Event_ItemDeleted(object Item)
        {
            // While tracing is on, adding an element to the active view ends the current trace
            // feedback. When tracing is off the event is ignored.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                this.EndTraceFeedback();
            }
        }

        /// <summary>  
        /// 活动视图元素已经被添加时  
        /// </summary>  
        /// <param name="Item"></param>  
        private void ActiveViewEvents_Event_ItemAdded(object Item)
        {
            // Same rule as for deletion: any element change during tracing ends the trace
            // feedback.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                this.EndTraceFeedback();
            }
        }

        /// <summary>  
        /// 活动视图元素改变时  
        /// </summary>  
        private void ActiveViewEvents_Event_ContentsChanged()
        {

        }

        /// <summary>  
        /// 地图显示范围被更改后发生  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void M_pAxMapControl_OnExtentUpdated(object sender, IMapControlEvents2_OnExtentUpdatedEvent e)
        {
            // After a pan or zoom with a trace in progress, the feature cache is refilled from the
            // last caught point and the candidate polylines are recomputed. The new list is then
            // handed to the live trace feedback, so tracing can follow features in the new extent.
            if (EditorSettingClass.Instance.IsTraceing && m_pTraceFeedback != null)
            {
                this.FillFeatureCache(m_pPointCatched);
                this.GetBeTracedPolyline();
                m_pTraceFeedback.ListBeTracePolyline = m_pListBeTracePolyline;
            }
        }

        /// <summary>  
        /// 该命令是可用  
        /// </summary>  
        public override bool Enabled
        {
            get
            {
                try
                {
                    // Each missing prerequisite disables the tool: no maps manager, a current
                    // project that is not a ProjectInfo, or no editor.
                    if (MapsManager.Instance == null) return false;
                    if ((MapsManager.Instance.CurrProjectInfo as Elrozo.PluginServiceInterface.ProjectInfo) == null)
                    {
                        return false;
                    }
                    if (m_pEditor == null)
                    {
                        return false;
                    }
                    // The hard casts to EngineEditorClass throw for any other editor
                    // implementation; the catch below turns that into a disabled command.
                    IFeatureLayer m_pFeatureLayer = (IFeatureLayer)((ESRI.ArcGIS.Controls.EngineEditorClass)(m_pEditor)).TargetLayer;
                    if (((ESRI.ArcGIS.Controls.EngineEditorClass)m_pEditor).EditState == esriEngineEditState.esriEngineStateEditing && m_pFeatureLayer != null)
                    {
                        // Only a polygon target layer enables the tool, although the mouse
                        // handlers also accept polyline drawing.
                        if (((ESRI.ArcGIS.Controls.EngineEditorClass)(m_pEditor)).GeometryType == esriGeometryType.esriGeometryPolygon )
                        {
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    // An exception here is logged and reported as disabled rather than passed to
                    // the caller.
                    LogAPI.Debug("整形要素Enabled异常:" + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>  
        /// 鼠标按下  
        /// </summary>  
        /// <param name="Button">鼠标后退键, 鼠标前进键, 鼠标点击左键拉框, 鼠标右键,ALT,ALT+CTRL, CTRL,SHIFT, ALT+SHIFT, 鼠标滚动,CTRL + SHIFT,左键</param>  
        /// <param name="Shift"></param>  
        /// <param name="X">第几个像素的x坐标</param>  
        /// <param name="Y">第几个像素的y坐标</param>  
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            // Only the left button (1) changes the sketch; other buttons do nothing in this
            // handler.
            if (Button == 1)
            {
                DisplayFeedbackMethod m_CurDrawMethod = m_pDisplayFeedbackMethod;
                // A null sketch means a new one is starting, so the first click creates an empty
                // polyline or polygon for the current method. The arc method creates nothing here.
                if (m_pGeometry == null)
                {
                    switch (m_CurDrawMethod)
                    {
                        case DisplayFeedbackMethod.esriDrawPolyline:
                            this.NewPolyline();
                            break;
                        case DisplayFeedbackMethod.esriDrawPolygon:
                            this.NewPolygon();
                            break;
                    }
                }
                // Arc-by-centre-point clicks go to the arc branch further down; all other methods
                // use the vertex and trace logic.
                if (m_CurDrawMethod != DisplayFeedbackMethod.esriArcByCenterlPoint)
                {
                    // Tracing applies only to polygon and polyline drawing, and only while the
                    // editor setting has it on.
                    if (EditorSettingClass.Instance.IsTraceing && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                    {
                        // Snapping is tested on the raw click position, not on m_pPointCatched,
                        // which OnMouseMove may already have snapped. The result only chooses the
                        // branch below; the point that gets added is m_pPointCatched.
                        IPoint pPoint = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                        ISnappingResult pSnappingResult5 = null;
                        if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
                        {
                            pSnappingResult5 = m_pPntSnapper.Snap(pPoint);
                        }
                        // With no snap and no trace under way, the click adds an ordinary vertex,
                        // just as when tracing is off.
                        if (pSnappingResult5 == null && m_pTraceFeedback == null)
                        {
                            m_pTraceFeedback = null;
                            switch (m_CurDrawMethod)
                            {
                                case DisplayFeedbackMethod.esriDrawPolygon:
                                    this.AddToFeedback(m_pPointCatched);
                                    this.AddPointToPolygon(m_pPointCatched);
                                    break;
                                case DisplayFeedbackMethod.esriDrawPolyline:
                                    this.AddToFeedback(m_pPointCatched);
                                    this.AddPointToPolyline(m_pPointCatched);
                                    break;
                            }
                        }
                        else if (pSnappingResult5 == null && m_pTraceFeedback != null)
                        {
                            // With no snap but a trace under way, the trace feedback returns the
                            // polyline traced up to this click. That polyline is appended to the
                            // sketch as a run of vertices and to the rubber band.
                            IPolyline pTracePolyline = this.AddToTraceFeedBack(m_pPointCatched);
                            // A null or empty traced result adds nothing, so the click only
                            // refreshes the display.
                            if (pTracePolyline != null && !pTracePolyline.IsEmpty)
                            {
                                if (m_CurDrawMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    this.AddPolylineToPolygon(pTracePolyline);
                                    this.AddToFeedback(pTracePolyline);
                                }
                                else if (m_CurDrawMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    this.AddPolylineToPolyline(pTracePolyline);
                                    this.AddToFeedback(pTracePolyline);
                                }
                            }
                        }
                        else
                        {
                            // A snapped click starts a trace. The traceable layers are reset to
                            // every visible feature layer, the feature cache is filled from the
                            // caught point, the candidate polylines are computed, and then the
                            // trace feedback is fed the point. A trace therefore only begins at a
                            // snapped location.
                            this.ListSelectableLayer = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                            this.FillFeatureCache(m_pPointCatched);
                            this.GetBeTracedPolyline();
                            IPolyline pTracePolyline = this.AddToTraceFeedBack(m_pPointCatched);
                            if (pTracePolyline != null && !pTracePolyline.IsEmpty)
                            {
                                if (m_CurDrawMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    this.AddPolylineToPolygon(pTracePolyline);
                                    this.AddToFeedback(pTracePolyline);
                                }
                                else if (m_CurDrawMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    this.AddPolylineToPolyline(pTracePolyline);
                                    this.AddToFeedback(pTracePolyline);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Tracing is off, or the method is neither polygon nor polyline. Any trace
                        // feedback is dropped, and the caught point goes to both the rubber band
                        // and the geometry.
                        m_pTraceFeedback = null;
                        switch (m_CurDrawMethod)
                        {
                            case DisplayFeedbackMethod.esriDrawPolygon:
                                this.AddToFeedback(m_pPointCatched);
                                this.AddPointToPolygon(m_pPointCatched);
                                break;
                            case DisplayFeedbackMethod.esriDrawPolyline:
                                this.AddToFeedback(m_pPointCatched);
                                this.AddPointToPolyline(m_pPointCatched);
                                break;
                        }
                    }
                }
                else
                {
                    // m_nArcPointCount selects the arc step. With 0 points, the arc is seeded.
                    // With 1, the second point is added. With 2, the third point completes the
                    // arc.
                    if (m_nArcPointCount == 0)
                    {
                        IPointCollection geometryPointCollection = m_pGeometry as IPointCollection;
                        // A sketch that is not a point collection counts as having zero points, so
                        // the click becomes the arc's first point.
                        int pointCount = geometryPointCollection == null ? 0 : geometryPointCollection.PointCount;
                        // When the sketch already has vertices, the arc starts at the last one.
                        // For example, a sketch with 4 points seeds the arc with point index 3,
                        // and this click becomes the arc's second point.
                        if (pointCount >= 1)
                        {
                            IPoint lastPoint = geometryPointCollection.get_Point(pointCount - 1);
                            this.AddToArcFeedback(lastPoint);
                            this.AddToArcFeedback(m_pPointCatched);
                        }
                        else
                        {
                            this.AddToArcFeedback(m_pPointCatched);
                        }
                    }
                    else if (m_nArcPointCount == 1)
                    {
                        this.AddToArcFeedback(m_pPointCatched);
                    }
                    else if (m_nArcPointCount == 2)
                    {
                        // The third point yields the arc. A null arc adds nothing. Otherwise the
                        // arc is appended to the sketch as one segment.
                        ICircularArc pCircularArc = this.AddToArcFeedback(m_pPointCatched);
                        if (pCircularArc != null)
                        {
                            this.AddSegmentToPolygon(pCircularArc as ISegment);
                            // The arc's end point is fed to the ordinary feedback, so the rubber
                            // band continues from where the arc ended.
                            this.AddToFeedback((pCircularArc as ISegment).ToPoint);
                        }
                    }
                }
                // m_pPointCatched is set by OnMouseMove. If it is null, the sketch graphic is not
                // updated, but the foreground is still refreshed.
                if (m_pPointCatched != null)
                {
                    SketchGeometry.Update();
                }
                this.RefreshForeground(null);
            }
        }

        /// <summary>  
        /// 鼠标移动  
        /// </summary>  
        /// <param name="Button">鼠标后退键, 鼠标前进键, 鼠标点击左键拉框, 鼠标右键,ALT,ALT+CTRL, CTRL,SHIFT, ALT+SHIFT, 鼠标滚动,CTRL + SHIFT,左键</param>  
        /// <param name="Shift"></param>  
        /// <param name="X">第几个像素的x坐标</param>  
        /// <param name="Y">第几个像素的y坐标</param>  
        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            // A move with the middle button (4) held updates neither the snap point nor any
            // feedback.
            if (Button == 4)
            {
                return;
            }
            // The caught point goes through up to three stages: the screen-to-map conversion, then
            // the snapper's location, then the sketch-snapping result. Each later stage that
            // succeeds overrides the earlier one.
            m_pPointCatched = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
            if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
            {
                ISnappingResult hitTypeResult5 = m_pPntSnapper.Snap(m_pPointCatched);
                m_pSnappingFeedback.Update(hitTypeResult5, 0);
                if (hitTypeResult5 != null)
                {
                    m_pPointCatched = hitTypeResult5.Location;
                }
            }
            string layerName = "";
            IPoint sketchSnappingResult = null;
            // Sketch snapping needs both the snapping environment and SnappingSketchFeedback
            // enabled. layerName is filled by reference for the indicator drawn at the end.
            if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled && SnappingSketchFeedback.Enabled)
            {
                this.RefreshForeground(null);
                sketchSnappingResult = this.SnappingSketch(m_pPointCatched, ref layerName);
                if (sketchSnappingResult != null)
                {
                    m_pPointCatched = sketchSnappingResult;
                }
            }
            // Exceptions from the feedback moves are swallowed, so the sketch-snapping indicator
            // below is still updated.
            try
            {
                switch (m_pDisplayFeedbackMethod)
                {
                    case DisplayFeedbackMethod.esriArcByCenterlPoint:
                        // Until the arc feedback exists, the plain rubber band follows the cursor.
                        // The arc feedback moves only once two arc points are placed, so its
                        // preview follows the prospective third point.
                        if (m_pNewArcFeedback == null && m_pDisplayFeedback != null)
                        {
                            m_pDisplayFeedback.MoveTo(m_pPointCatched);
                        }
                        if (m_pNewArcFeedback != null)
                        {
                            if (m_nArcPointCount == 2)
                            {
                                ((IDisplayFeedback)m_pNewArcFeedback).MoveTo(m_pPointCatched);
                            }
                        }
                        break;
                    case DisplayFeedbackMethod.esriDrawPolygon:
                        if (EditorSettingClass.Instance.IsTraceing)
                        {
                            // While tracing, the plain rubber band moves only if no trace is under
                            // way. An active trace feedback follows the cursor instead and forces
                            // a foreground refresh on every move.
                            if (m_pTraceFeedback == null && m_pDisplayFeedback != null)
                            {
                                m_pDisplayFeedback.MoveTo(m_pPointCatched);
                            }
                            if (m_pTraceFeedback != null)
                            {
                                ((IDisplayFeedback)m_pTraceFeedback).MoveTo(m_pPointCatched);
                                this.RefreshForeground(null);
                            }
                        }
                        else if (m_pDisplayFeedback != null)
                        {
                            m_pDisplayFeedback.MoveTo(m_pPointCatched);
                        }
                        break;
                    case DisplayFeedbackMethod.esriDrawPolyline:
                        if (EditorSettingClass.Instance.IsTraceing)
                        {
                            // Polyline drawing uses the same tracing rule as polygons: the plain
                            // rubber band moves only without an active trace.
                            if (m_pTraceFeedback == null && m_pDisplayFeedback != null)
                            {
                                m_pDisplayFeedback.MoveTo(m_pPointCatched);
                            }
                            if (m_pTraceFeedback != null)
                            {
                                ((IDisplayFeedback)m_pTraceFeedback).MoveTo(m_pPointCatched);
                                this.RefreshForeground(null);
                            }
                        }
                        else
                        {
                            if (m_pDisplayFeedback != null)
                            {
                                m_pDisplayFeedback.MoveTo(m_pPointCatched);
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {

            }
            // The sketch-snapping indicator is drawn last, labelled with the layer name that
            // SnappingSketch returned.
            if (sketchSnappingResult != null)
            {
                m_pSnappingSketchFeedback.Update(sketchSnappingResult, layerName);
            }
        }

        /// <summary>  
        /// 刷新  
        /// </summary>  
        /// <param name="hDC"></param>  
        public override void Refresh(int hDC)
        {
            // The snapping indicator, the rubber band and, while tracing, the trace feedback are
            // drawn in that order onto the given device context.
            if (m_pSnappingFeedback != null)
            {
                m_pSnappingFeedback.Refresh(hDC);
            }
            if (m_pDisplayFeedback != null)
            {
                m_pDisplayFeedback.Refresh(hDC);
            }
            if (EditorSettingClass.Instance.IsTraceing && m_pTraceFeedback != null)
            {
                ((IDisplayFeedback)m_pTraceFeedback).Refresh(hDC);
            }
        }

        /// <summary>  
        /// 从之前的位置重绘  
        /// </summary>  
        public override void ReStartFeedback()
        {
            // Feedback is rebuilt only from the last part of the geometry; earlier parts are not
            // redrawn as feedback.
            IPointCollection m_pPointCollection = null;
            int m_nPntCount = 0;
            if (m_pGeometry != null && !m_pGeometry.IsEmpty)
            {
                // Polygons and polylines both expose their parts here. m_pRing becomes the last
                // part only when that part is a ring, so for a polyline it becomes null.
                IGeometryCollection geometryCollection = m_pGeometry as IGeometryCollection;
                int geomCount = geometryCollection.GeometryCount;
                if (geomCount > 0)
                {
                    m_pPointCollection = geometryCollection.get_Geometry(geometryCollection.GeometryCount - 1) as IPointCollection;
                    m_pRing = m_pPointCollection as IRing;
                    m_nPntCount = m_pPointCollection.PointCount;
                }
                else
                {
                    // A non-empty geometry with zero parts clears m_pRing. A null or empty sketch
                    // leaves m_pRing as it was.
                    m_pRing = null;
                }
            }
            // All three feedbacks are ended before the replay, so no stale rubber band, arc or
            // trace remains. Each vertex of the last part is then fed back in order; for example,
            // a last part of 5 points gives 5 AddToFeedback calls.
            this.EndFeedback();
            this.EndArcFeedback();
            this.EndTraceFeedback();
            if (m_pPointCollection != null)
            {
                for (int i = 0; i < m_nPntCount; i++)
                {
                    this.AddToFeedback(m_pPointCollection.get_Point(i));
                }
            }
            this.RefreshForeground(null);
        }

        /// <summary>  
        /// 鼠标抬起  
        /// </summary>  
        /// <param name="Button">鼠标后退键, 鼠标前进键, 鼠标点击左键拉框, 鼠标右键,ALT,ALT+CTRL, CTRL,SHIFT, ALT+SHIFT, 鼠标滚动,CTRL + SHIFT,左键</param>  
        /// <param name="Shift"></param>  
        /// <param name="X">第几个像素的x坐标</param>  
        /// <param name="Y">第几个像素的y坐标</param>  
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {

            // Mouse-up handling is left entirely to the base tool.
            base.OnMouseUp(Button, Shift, X, Y);
        }

        /// <summary>  
        /// 处理相应键盘的按下事件  
        /// </summary>  
        /// <param name="keyCode"></param>  
        /// <param name="Shift"></param>  
        public override void OnKeyDown(int keyCode, int Shift)
        {
            // DrawGeometry calls this with Backspace after a successful store. What that key does
            // is decided by the base class.
            base.OnKeyDown(keyCode, Shift);
        }

        /// <summary>  
        /// 处理相应键盘的抬起事件  
        /// </summary>  
        /// <param name="keyCode"></param>  
        /// <param name="Shift"></param>  
        public override void OnKeyUp(int keyCode, int Shift)
        {
            base.OnKeyUp(keyCode, Shift);
        }

        /// <summary>  
        /// 处理相应的鼠标双击  
        /// </summary>  
        public override void OnDblClick()
        {
            try
            {
                // Errors raised while finishing, including any from OnDrawEnd handlers, are logged
                // and shown to the user instead of propagating.
                FinishSketch();
            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex.Message);
                MessageHelper.ShowError(ex.Message);
            }
        }

        #region BE_RemoveVertex
        /// <summary>
        /// Finishes the sketch and writes it out. The sketch fields are cleared afterwards; a null
        /// m_pGeometry makes the next left click in OnMouseDown start a new sketch.
        /// </summary>
        public void FinishSketch()
        {
            // All feedback is ended first, so nothing of the rubber band, arc or trace stays on
            // screen after the double click.
            EndFeedback();
            this.EndArcFeedback();
            this.EndTraceFeedback();
            if (m_pGeometry is IPolygon)
            {
                // An open polygon is closed before SimplifyPreserveFromTo normalises it while
                // keeping its start and end points. DrawGeometry then runs only when the result
                // still has area or parts.
                if (!(m_pGeometry as IPolygon).IsClosed)
                {
                    (m_pGeometry as IPolygon).Close();
                }
                (m_pGeometry as IPolygon).SimplifyPreserveFromTo();
                if (!m_pGeometry.IsEmpty)
                {
                    this.DrawGeometry();
                }
            }
            else if (m_pGeometry is IPolyline)
            {
                if (!m_pGeometry.IsEmpty)
                {
                    IPolyline pPolyline = m_pGeometry as IPolyline;
                    // A polyline is network-simplified before storing; an empty polyline is not
                    // stored.
                    pPolyline.SimplifyNetwork();
                    this.DrawGeometry();
                }
            }
            // OnDrawEnd is raised even when nothing was stored. It receives m_pGeometry as it is
            // now, which DrawGeometry may have replaced with the density-verified geometry.
            if (EditorSettingClass.Instance.OnDrawEnd != null)
            {
                EditorSettingClass.Instance.OnDrawEnd.Invoke(this, m_pGeometry);
            }
            // The COM geometry objects are released and their fields nulled, which leaves the tool
            // ready for a new sketch.
            ComReleaser.ReleaseCOMObject(m_pGeometry);
            if (m_pPath != null) ComReleaser.ReleaseCOMObject(m_pPath);
            if (m_pRing != null) ComReleaser.ReleaseCOMObject(m_pRing);
            m_pGeometry = null;
            ComReleaser.ReleaseCOMObject(m_pRing);
            m_pRing = null;
            ComReleaser.ReleaseCOMObject(m_pPath);
            m_pPath = null;
            // The sketch graphic is deactivated and dropped, and the final refresh clears it from
            // the foreground.
            if (SketchGeometry != null)
            {
                SketchGeometry.Deactivate();
                SketchGeometry = null;
            }
            RefreshForeground(null);
        }
        #endregion

        #region
        /// <summary>
        /// 绘制图形
        /// </summary>
        public void DrawGeometry()
        {
            try
            {
                // Without a target layer or feature class, nothing is stored; FinishSketch still
                // releases the sketch afterwards.
                IFeatureLayer m_pFeatureLayer = (IFeatureLayer)((ESRI.ArcGIS.Controls.EngineEditorClass)(m_pEditor)).TargetLayer;
                if (m_pFeatureLayer == null || m_pFeatureLayer.FeatureClass == null)
                {
                    return;
                }
                else
                {
                    IEngineEditSketch m_IEngineEditSketch = (IEngineEditSketch)m_pEditor;

                    // One density checker is created on first use and then reused. Its
                    // Verification result replaces the sketch geometry before any other check.
                    if (density == null)
                    {
                        density = new VerificationOfFeatureNodeDensity(m_pHookHelper);
                    }
                    m_pGeometry = density.Verification(m_pGeometry);

                    double xMin = 0;
                    double xMax = 0;
                    double yMin = 0;
                    double yMax = 0;
                    // The domain test runs only when the feature class has a spatial reference.
                    // The geometry must lie inside the XY domain envelope; for example, with a
                    // domain x range of 0–1000, a vertex at x = 1200 fails. A failure clears the
                    // editor sketch and returns before any edit operation starts.
                    if (m_pFeatureLayer.FeatureClass is IGeoDataset && (m_pFeatureLayer.FeatureClass as IGeoDataset).SpatialReference != null)
                    {
                        (m_pFeatureLayer.FeatureClass as IGeoDataset).SpatialReference.GetDomain(out xMin, out xMax, out yMin, out yMax);
                        IEnvelope env = new EnvelopeClass();
                        env.XMin = xMin;
                        env.XMax = xMax;
                        env.YMin = yMin;
                        env.YMax = yMax;
                        bool isContains = FeatureAPI.IsContains(env, m_pGeometry);
                        if (!isContains)
                        {
                            MessageHelper.ShowTips("绘制图形超出目标图层范围！");
                            m_IEngineEditSketch.Geometry = null;
                            m_IEngineEditSketch.RefreshSketch();
                            m_pHookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewBackground, null, m_pHookHelper.ActiveView.Extent);
                            return;
                        }
                    }

                    // The operation opened here is closed by StopOperation on success or rolled
                    // back by AbortOperation in the catch. All deletes, reshapes and inserts below
                    // therefore form one undoable step named "DRAWLX".
                    this.m_pEditor.StartOperation();
                    IFeatureSelection pFeatureSelection = m_pFeatureLayer as IFeatureSelection;
                    // The selection is cleared so that, afterwards, it holds only the pieces
                    // SplitMultipartFeature adds because they lie inside the drawn shape.
                    pFeatureSelection.Clear();
                    var pFeatureLayer = (IFeatureLayer)((ESRI.ArcGIS.Controls.EngineEditorClass)(m_pEditor)).TargetLayer;
                    if (pFeatureLayer != null && pFeatureLayer.FeatureClass != null)
                    {
                        // The list holds only the drawn geometry; the loop treats each entry the
                        // same way and skips empty ones.
                        List<IGeometry> pIGeometryList = new List<IGeometry>();
                        pIGeometryList.Add(m_pGeometry);
                        IIdentify pIdentify = m_pFeatureLayer as IIdentify;
                        for (int i = 0; i < pIGeometryList.Count; i++)
                        {
                            IGeometry drawGeometry = pIGeometryList[i];
                            if (drawGeometry.IsEmpty)
                            {
                                continue;
                            }
                            ITopologicalOperator2 tdrawGeometry = drawGeometry as ITopologicalOperator2;
                            // The shape is simplified, and its boundary is kept before any
                            // overlaps are processed. That saved outline is what rebuilds the
                            // polygon after each overlap below.
                            tdrawGeometry.Simplify();
                            IPolyline drawPolyline = tdrawGeometry.Boundary as IPolyline;
                            // Assigning SpatialReference labels the coordinates with the map's
                            // reference; it does not project them.
                            drawGeometry.SpatialReference = m_pHookHelper.FocusMap.SpatialReference;
                            if (pIdentify != null)
                            {
                                // Identify on the target layer returns the features found at the
                                // drawn shape. Each one is cut, deleted or kept as described in
                                // the loop.
                                IArray overlayFeatures = pIdentify.Identify(drawGeometry);
                                if (overlayFeatures != null)
                                {
                                    for (int j = 0; j < overlayFeatures.Count; j++)
                                    {
                                        IFeatureIdentifyObj feaIdenObj = overlayFeatures.get_Element(j) as IFeatureIdentifyObj;
                                        IRowIdentifyObject rowIdenObj = feaIdenObj as IRowIdentifyObject;
                                        IFeature feature = rowIdenObj.Row as IFeature;
                                        feature.Shape.SpatialReference = m_pHookHelper.FocusMap.SpatialReference;
                                        ITopologicalOperator tOverlaidFeature = feature.ShapeCopy as ITopologicalOperator;
                                        tOverlaidFeature.Simplify();
                                        // The drawn shape is subtracted from a copy of each
                                        // overlapped parcel. A parcel lying wholly inside the
                                        // shape becomes empty and is deleted, as the new feature
                                        // takes its place.
                                        IGeometry pOverlaidGeometry = tOverlaidFeature.Difference(drawGeometry);
                                        if (pOverlaidGeometry.IsEmpty)
                                        {
                                            feature.Delete();
                                            continue;
                                        }
                                        // The remainder replaces the feature's shape and is
                                        // stored. It is then split, so a parcel cut into several
                                        // pieces becomes several features that share its
                                        // attributes.
                                        feature.Shape = pOverlaidGeometry;
                                        feature.Store();
                                        SplitMultipartFeature(new List<IFeature>() { feature }, drawGeometry, pFeatureSelection);
                                        // drawGeometry is rebuilt from the saved boundary after
                                        // every overlap, so the next Difference and the final
                                        // DrawFeature use a fresh polygon with the original
                                        // outline. For example, three overlapped parcels cause
                                        // three rebuilds, and the new feature still has the drawn
                                        // outline.
                                        drawGeometry = FeatureAPI.ConstructPolygonFromPolyline(drawPolyline);
                                    }
                                }
                            }
                            // The new feature is inserted once, after every overlap has been cut
                            // back, so it takes the space the overlapped parcels gave up.
                            DrawFeature(m_pFeatureLayer.FeatureClass, drawGeometry, pFeatureSelection);
                        }
                    }
                    else
                    {
                        DrawFeature(m_pFeatureLayer.FeatureClass, m_pGeometry, pFeatureSelection);
                    }
                    // After the operation closes, Backspace is sent through OnKeyDown. The
                    // background and selection are then redrawn over the current extent.
                    this.m_pEditor.StopOperation("DRAWLX");
                    this.OnKeyDown((int)System.Windows.Forms.Keys.Back, 0);
                    m_pHookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGeoSelection, null, m_pHookHelper.ActiveView.Extent);
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画零星面 期间 鼠标双击 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画零星面 期间 鼠标双击 时异常信息结束");
                // Aborting rolls back every delete, reshape and insert made in this attempt, and
                // the error is shown to the user.
                this.m_pEditor.AbortOperation();
                MessageHelper.ShowError("绘制失败：" + ex.Message);
            }

        }

        /// <summary>  
        /// 保存
        /// </summary>  
        private void DrawFeature(IFeatureClass pFeatureClass, IGeometry geometry, IFeatureSelection featureSelection)
        {
            // A null or empty geometry creates no feature.
            if (geometry == null || geometry.IsEmpty)
            {
                return;
            }

            // The feature is created and stored with the map's spatial reference. It is then
            // split, so a multipart shape becomes one feature per exterior ring, and pieces inside
            // the drawn shape are selected.
            IFeature feature = pFeatureClass.CreateFeature();
            feature.Shape = geometry;
            feature.Shape.SpatialReference = m_pHookHelper.FocusMap.SpatialReference;
            feature.Store();
            SplitMultipartFeature(new List<IFeature>() { feature }, geometry, featureSelection);
        }

        /// <summary>
        /// 执行自动拆分多部件要素
        /// </summary>
        public void SplitMultipartFeature(List<IFeature> SelectedFeature, IGeometry drawGeometry, IFeatureSelection featureSelection)
        {
            // Works on a simplified copy of each feature's shape. A polygon with N exterior rings
            // keeps ring 0, with its own holes, on the original feature and gets N − 1 new
            // features for the others; for example, 3 rings give 2 new features. A polyline keeps
            // its first path, and each further path becomes a new feature.
            try
            {
                foreach (IFeature pFeature in SelectedFeature)
                {
                    IGeometry geometry = pFeature.ShapeCopy;
                    ITopologicalOperator pToplogicalOperator = geometry as ITopologicalOperator;
                    if (pToplogicalOperator == null)
                    {
                        continue;
                    }
                    pToplogicalOperator.Simplify();
                    if (pFeature.ShapeCopy.GeometryType == esriGeometryType.esriGeometryPolygon)
                    {
                        // A polygon that is empty or has no exterior ring after simplification is
                        // left unchanged.
                        if (!(pToplogicalOperator is IPolygon4) || !((pToplogicalOperator as IPolygon4).ExteriorRingCount > 0))
                        {
                            continue;
                        }
                        //分解面要素， 只有一个外环， 可能有多个内环
                        GeometryBag m_pEditGeometryBag = (pToplogicalOperator as IPolygon4).ExteriorRingBag as GeometryBag;
                        if (m_pEditGeometryBag == null)
                        {
                            continue;
                        }
                        IGeometryCollection m_pGeoBag = m_pEditGeometryBag as IGeometryCollection;
                        for (int j = 0; j < m_pGeoBag.GeometryCount; j++)
                        {
                            // Each output polygon gets one exterior ring plus only the interior
                            // rings that belong to it. Holes therefore follow their own ring and
                            // are never copied onto another piece.
                            IGeometryCollection newGeocoll = new Polygon();
                            IGeometry pExterior = m_pGeoBag.get_Geometry(j);//获取外环
                            if (pExterior != null && !pExterior.IsEmpty)
                            {
                                newGeocoll.AddGeometry(pExterior, Type.Missing, Type.Missing);
                            }
                            else
                            {
                                continue;
                            }

                            // The interior ring bag is requested for this exterior ring alone,
                            // which yields just the holes inside it.
                            IGeometryBag m_pCut = (pToplogicalOperator as IPolygon4).get_InteriorRingBag(pExterior as IRing);
                            if (m_pCut != null)
                            {
                                //获取环要素集合
                                IGeometryCollection pCutCollection = m_pCut as IGeometryCollection;
                                if (pCutCollection == null)
                                    continue;
                                for (int k = 0; k < pCutCollection.GeometryCount; k++)
                                {
                                    IGeometry pCutRing = pCutCollection.get_Geometry(k);//获取内环
                                    if (pCutRing != null && !pCutRing.IsEmpty)
                                    {
                                        newGeocoll.AddGeometry(pCutRing, Type.Missing, Type.Missing);
                                    }
                                }
                            }
                            //更新图形
                            if (j == 0)
                            {
                                // The first piece overwrites the original feature, which is stored
                                // again even when the shape had only one exterior ring. The
                                // feature is selected only if the drawn shape contains it.
                                pFeature.Shape = (newGeocoll as IGeometry);
                                pFeature.Store();
                                if (FeatureAPI.IsContains(drawGeometry, pFeature.ShapeCopy))
                                {
                                    featureSelection.Add(pFeature);
                                }
                            }
                            else
                            {
                                // Each further piece becomes a new feature in the same class.
                                // SplitAttributes fills its attributes from the original before
                                // the shape is set and stored.
                                IFeature newDataFeature = ((pFeature.Class as IFeatureClass).CreateFeature() as IFeature);
                                IFeatureEdit pFeatureEdit = pFeature as IFeatureEdit;
                                pFeatureEdit.SplitAttributes(newDataFeature);
                                (newGeocoll as IGeometry).SpatialReference = pFeature.ShapeCopy.SpatialReference;
                                newDataFeature.Shape = newGeocoll as IGeometry;
                                newDataFeature.Store();
                                // Only pieces inside the drawn shape are selected; parcel remnants
                                // outside it stay unselected.
                                if (FeatureAPI.IsContains(drawGeometry, newDataFeature.ShapeCopy))
                                {
                                    featureSelection.Add(newDataFeature);
                                }
                            }
                        }
                    }
                    else if (pFeature.ShapeCopy.GeometryType == esriGeometryType.esriGeometryPolyline)
                    {
                        //分解折线要素， 分为一个要素， 保留第一个要素。
                        IGeometryCollection mGeoColl = geometry as IGeometryCollection;
                        int geomCount = mGeoColl.GeometryCount;
                        // A single-path polyline is left exactly as it is.
                        if (geomCount > 1)
                        {
                            for (int j = 1; j < geomCount; j++)
                            {
                                IFeature newDataFeature = ((pFeature.Class as IFeatureClass).CreateFeature() as IFeature);
                                IFeatureEdit pFeatureEdit = pFeature as IFeatureEdit;
                                pFeatureEdit.SplitAttributes(newDataFeature);
                                IGeometry mGeo = mGeoColl.get_Geometry(j);
                                IPointCollection pPointColl = mGeo as IPointCollection;
                                // Each extra path is copied point by point into a new one-part
                                // Polyline, which takes the source feature's spatial reference.
                                IPointCollection ppointColl = new Polyline();
                                for (int i = 0; i < pPointColl.PointCount; i++)
                                {
                                    ppointColl.AddPoint(pPointColl.get_Point(i), Type.Missing, Type.Missing);
                                }
                                mGeo = ppointColl as IGeometry;
                                mGeo.SpatialReference = pFeature.ShapeCopy.SpatialReference;
                                newDataFeature.Shape = mGeo;
                                newDataFeature.Store();
                            }
                            // The first path is written back to the original feature only after
                            // all the extra paths exist as new features.
                            IGeometry geo = mGeoColl.get_Geometry(0);
                            IPointCollection pPointColl1 = geo as IPointCollection;
                            IPointCollection ppointColl1 = new Polyline();
                            for (int i = 0; i < pPointColl1.PointCount; i++)
                            {
                                ppointColl1.AddPoint(pPointColl1.get_Point(i), Type.Missing, Type.Missing);
                            }
                            geo = ppointColl1 as IGeometry;
                            geo.SpatialReference = pFeature.ShapeCopy.SpatialReference;
                            pFeature.Shape = geo;
                            pFeature.Store();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画零星面 期间 拆分多部件要素 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画零星面 期间 拆分多部件要素 时异常信息结束");
                // After logging, the exception propagates, so DrawGeometry's catch aborts the
                // whole edit operation.
                throw ex;
            }
        }

        #endregion
    }
}
