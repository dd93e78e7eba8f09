/*
 * Lets the user sketch a polyline or polygon by clicking, by three-point arcs, or by tracing
 * existing lines, and on double-click turns the sketch into new polygon features of the target
 * polygon layer. OnMouseMove sets m_pPointCatched from the cursor, replaced first by a snap result
 * and then by a sketch snap point, and moves the active feedback. OnMouseDown relies on that
 * point, so a move must precede each click, and appends the point, the arc or the traced path to
 * m_pGeometry. FinishSketch closes and simplifies the sketch, calls ConstructionFeature, passes
 * the geometry to OnDrawEnd and releases it. ConstructionFeature runs AutoCompleteFromGeometries
 * inside one edit operation, commits only when features were created, and selects them by id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using Elrozo.Plugin.EngineEditor.Common;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    /// <summary>
    /// 画线构面
    /// </summary>
    public class ControlsEditingAutoConstrcutPolygonForKDB : BaseToolCmd
    {
        /// <summary>
        /// 地图服务
        /// </summary>
        private IMapService _MapService;

        /// <summary>
        /// 要素检查
        /// </summary>
        public VerificationOfFeatureNodeDensity density { set; get; }
        
        public override bool Enabled
        {
            get
            {
                if (m_pEditor == null)
                { return false; }

                // The target layer is read from the editor each time the property is evaluated, so
                // changing the target layer changes the result on the next read.
                IEngineEditLayers pLayers = m_pEditor as IEngineEditLayers;
                ILayer pLayer = pLayers.TargetLayer;

                // Construction is offered only for polygon target layers, because
                // AutoCompleteFromGeometries builds polygon features.
                if (m_pEditor.EditState == esriEngineEditState.esriEngineStateEditing && pLayer != null && (pLayer as IFeatureLayer).FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// The map service is stored here because ConstructionFeature later uses it to select the
        /// newly built features by layer name and id list.
        /// </summary>
        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
            _MapService = MapsManager.Instance.MapService;
        }

        /// <summary>
        /// 地图事件绑定
        /// </summary>
        private void ActiveViewEvents_Event_ItemDeleted(object Item)
        {
            // While tracing is on, deleting an item from the view ends the trace feedback, so a
            // trace in progress does not carry on across the change.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                EndTraceFeedback();
            }
        }

        /// <summary>
        /// 地图事件绑定
        /// </summary>
        private void ActiveViewEvents_Event_ItemAdded(object Item)
        {
            // Follows the same rule as the deletion handler: while tracing is on, an added item
            // ends the trace feedback.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                EndTraceFeedback();
            }
        }

        private void ActiveViewEvents_Event_ContentsChanged()
        {

        }
        /// <summary>
        /// 地图事件绑定
        /// </summary>
        private void m_pAxMapControl_OnExtentUpdated(object sender, IMapControlEvents2_OnExtentUpdatedEvent e)
        {
            // Panning or zooming changes which features are visible, so the trace cache and the
            // traceable lines are rebuilt for the new extent.
            if (EditorSettingClass.Instance.IsTraceing && m_pTraceFeedback != null)
            {
                FillFeatureCache(m_pPointCatched);
                GetBeTracedPolyline();
                // The feedback is handed the rebuilt list, so later path searches use only lines
                // found for the new extent.
                m_pTraceFeedback.ListBeTracePolyline = m_pListBeTracePolyline;
            }
        }

        /// <summary>
        /// 鼠标左键按下触发
        /// </summary>
        /// <param name="Button"></param>
        /// <param name="Shift"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            // Only the left button, value 1, edits the sketch; every other button leaves the
            // geometry and the feedback unchanged.
            if (Button == 1)
            {
                // The drawing mode is copied into a local once, so every branch below sees the
                // same mode for the whole click.
                DisplayFeedbackMethod displayFeedbackMethod = m_pDisplayFeedbackMethod;

                // The sketch geometry is created lazily on the first click and set back to null by
                // FinishSketch, so each new sketch starts fresh.
                if (m_pGeometry == null)
                {
                    // Only polyline and polygon modes create a geometry here. In arc mode with no
                    // earlier sketch m_pGeometry stays null, which is why the point count below
                    // treats a null collection as zero points.
                    switch (displayFeedbackMethod)
                    {
                        case DisplayFeedbackMethod.esriDrawPolyline:
                            NewPolyline();
                            break;
                        case DisplayFeedbackMethod.esriDrawPolygon:
                            NewPolygon();
                            break;
                        default:
                            break;
                    }
                }

                if (displayFeedbackMethod == DisplayFeedbackMethod.esriArcByCenterlPoint)
                {
                    // An arc takes three points. The first point reuses the sketch's last vertex
                    // when there is one, so the arc joins the existing outline; the third click
                    // completes the arc.
                    if (m_nArcPointCount == 0)
                    {
                        IPointCollection pntCol = (IPointCollection)m_pGeometry;


                        // Example: with a sketch of 3 vertices, the vertex at index 2 is fed to
                        // the arc feedback first and the caught point second; with no sketch, only
                        // the caught point is fed.
                        int pntColCount = pntCol == null ? 0 : pntCol.PointCount;
                        if (pntColCount >= 1)
                        {
                            IPoint pnt;
                            pnt = pntCol.get_Point(pntColCount - 1);
                            AddToArcFeedback(pnt);
                            AddToArcFeedback(m_pPointCatched);
                        }
                        else
                        {
                            AddToArcFeedback(m_pPointCatched);
                        }
                    }
                    else if (m_nArcPointCount == 1)
                    {
                        AddToArcFeedback(m_pPointCatched);
                    }
                    else if (m_nArcPointCount == 2)
                    {
                        // When AddToArcFeedback returns null on the third point, nothing is added
                        // and the sketch stays as it was.
                        ICircularArc circularArc = AddToArcFeedback(m_pPointCatched);
                        if (circularArc != null)
                        {
                            // The arc is passed as a segment rather than as sampled points, so the
                            // curve itself is stored in the polygon.
                            AddSegmentToPolygon(circularArc as ISegment);
                            // The sketch feedback continues from the arc's end point so the next
                            // segment joins it.
                            AddToFeedback((circularArc as ISegment).ToPoint);
                        }
                    }
                }
                else//允许画曲线之外的其他类型
                {
                    // Tracing applies only to polygon and polyline modes. In those modes the click
                    // takes one of three paths, decided by whether the point snaps and whether a
                    // trace feedback already exists.
                    if (EditorSettingClass.Instance.IsTraceing && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                    {
                        // The click position is snapped again here only to choose the branch; the
                        // vertices and trace points added below still use m_pPointCatched from the
                        // last mouse move.
                        IPoint pPoint = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                        ISnappingResult pSnappingResult = null;
                        if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
                        {
                            pSnappingResult = m_pPntSnapper.Snap(pPoint);
                        }

                        // No snap result and no active trace means ordinary vertex drawing.
                        if (pSnappingResult == null && m_pTraceFeedback == null)
                        {
                            //如果点即不在被追踪图形也不在OID的构面上，清空m_pTraceFeedback并显示正常的画图反馈
                            m_pTraceFeedback = null;
                            switch (displayFeedbackMethod)
                            {
                                case DisplayFeedbackMethod.esriDrawPolygon:
                                    AddToFeedback(m_pPointCatched);
                                    AddPointToPolygon(m_pPointCatched);
                                    break;
                                case DisplayFeedbackMethod.esriDrawPolyline:
                                    AddToFeedback(m_pPointCatched);
                                    AddPointToPolyline(m_pPointCatched);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (pSnappingResult == null && m_pTraceFeedback != null)
                        {
                            //如果点在OID上，则添加顶点到反馈中
                            IPolyline pPath = AddToTraceFeedBack(m_pPointCatched);
                            if (pPath != null && !pPath.IsEmpty)
                            {
                                //将构面添加到
                                if (displayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    // In polygon mode the traced path is appended to the polygon,
                                    // and the same path is added to the feedback so the display
                                    // matches the geometry.
                                    AddPolylineToPolygon(pPath);
                                    AddToFeedback(pPath);
                                }
                                else if (displayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    AddPolylineToPolyline(pPath);
                                    AddToFeedback(pPath);
                                }
                            }
                        }
                        else if (pSnappingResult != null)
                        {
                            //如果点node上 ，则重新填充被捕捉要素缓存
                            base.ListSelectableLayer = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                            // The cache is refilled around the caught point and the traceable
                            // lines rebuilt before the path is requested, so the trace draws on
                            // every visible feature layer, not only on the target layer.
                            FillFeatureCache(m_pPointCatched);
                            GetBeTracedPolyline();
                            IPolyline pPath = AddToTraceFeedBack(m_pPointCatched);
                            // A null or empty traced path adds nothing, so the click leaves the
                            // sketch unchanged.
                            if (pPath != null && !pPath.IsEmpty)
                            {
                                //将构面添加到
                                if (displayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    AddPolylineToPolygon(pPath);
                                    AddToFeedback(pPath);
                                }
                                else if (displayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    AddPolylineToPolyline(pPath);
                                    AddToFeedback(pPath);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside tracing mode, any trace feedback is dropped and the caught point
                        // is added both to the display feedback and to the sketch geometry, as an
                        // ordinary vertex.
                        m_pTraceFeedback = null;
                        switch (displayFeedbackMethod)
                        {
                            case DisplayFeedbackMethod.esriDrawPolygon:
                                AddToFeedback(m_pPointCatched);
                                AddPointToPolygon(m_pPointCatched);
                                break;
                            case DisplayFeedbackMethod.esriDrawPolyline:
                                AddToFeedback(m_pPointCatched);
                                AddPointToPolyline(m_pPointCatched);
                                break;
                            default:
                                break;
                        }
                    }
                }
                // The sketch geometry helper is updated only when a caught point exists.
                if (m_pPointCatched != null)
                {
                    SketchGeometry.Update();
                }

                // The foreground is refreshed after every left click so the new vertex, arc or
                // traced path is shown.
                RefreshForeground(null);
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="Button"></param>
        /// <param name="Shift"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            // Middle-button movement is ignored, which leaves the caught point and the feedback
            // alone while panning.
            if (Button == 4)
            {
                return;
            }
            // The cursor position is converted to map units first; the two snapping steps below
            // may replace this point.
            m_pPointCatched = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

            #region Snap

            if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
            {
                // The snapping feedback is updated on every move, with a null result when nothing
                // snaps.
                ISnappingResult pSnappingResult = m_pPntSnapper.Snap(m_pPointCatched);
                m_pSnappingFeedback.Update(pSnappingResult, 0);
                if (pSnappingResult != null)
                {
                    // Later feedback and clicks use the snapped location, not the raw cursor
                    // point.
                    m_pPointCatched = pSnappingResult.Location;
                }
            }

            #endregion
            #region 草图追踪
            //草图追踪代码
            string snappingInfo = "";
            IPoint pointSnaped = null;
            // Sketch snapping runs only when both the snapping environment and
            // SnappingSketchFeedback are enabled, and the foreground is refreshed before it runs.
            if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled && SnappingSketchFeedback.Enabled)
            {
                this.RefreshForeground(null);
                // snappingInfo is filled by reference here and passed with the snapped point to
                // the sketch snap feedback at the end of this method.
                pointSnaped = SnappingSketch(m_pPointCatched, ref snappingInfo);
                if (pointSnaped != null)
                {
                    // A sketch snap point overrides the ordinary snap because it is applied
                    // afterwards.
                    m_pPointCatched = pointSnaped;
                }
            }


            #endregion
            #region Feedback update
            try
            {
                DisplayFeedbackMethod displayFeedbackMethod = m_pDisplayFeedbackMethod;
                switch (displayFeedbackMethod)
                {
                    case DisplayFeedbackMethod.esriArcByCenterlPoint:
                        // In arc mode the ordinary feedback follows the cursor until an arc
                        // feedback exists; the arc feedback itself moves only once two points are
                        // fixed, so the cursor acts as the arc's third point.
                        if (m_pNewArcFeedback == null && m_pDisplayFeedback != null)
                        {
                            m_pDisplayFeedback.MoveTo(m_pPointCatched);
                        }
                        if (m_pNewArcFeedback != null)
                        {
                            if (m_nArcPointCount == 2)
                            {
                                (m_pNewArcFeedback as IDisplayFeedback).MoveTo(m_pPointCatched);
                            }
                        }
                        break;
                    default:
                        //追踪替换原来的显示
                        if (EditorSettingClass.Instance.IsTraceing && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                        {
                            // While tracing, the ordinary feedback follows the cursor only until a
                            // trace feedback exists; from then on only the trace feedback moves.
                            if (m_pTraceFeedback == null && m_pDisplayFeedback != null)
                            {
                                m_pDisplayFeedback.MoveTo(m_pPointCatched);
                            }
                            if (m_pTraceFeedback != null)
                            {
                                (m_pTraceFeedback as IDisplayFeedback).MoveTo(m_pPointCatched);
                                // Trace feedback is redrawn on every move so the traced path
                                // follows the cursor.
                                RefreshForeground(null);
                            }
                        }
                        else////捕捉追踪外的时候才进行MoveTo处理，
                        {
                            // Outside tracing, only polygon and polyline modes move the rubber
                            // band; any other mode does nothing here.
                            switch (displayFeedbackMethod)
                            {
                                case DisplayFeedbackMethod.esriDrawPolygon:
                                    if (m_pDisplayFeedback != null)
                                    {
                                        m_pDisplayFeedback.MoveTo(m_pPointCatched);
                                    }
                                    break;
                                case DisplayFeedbackMethod.esriDrawPolyline:
                                    if (m_pDisplayFeedback != null)
                                    {
                                        m_pDisplayFeedback.MoveTo(m_pPointCatched);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
            }
            #endregion
            #region CreateSketch
            //草图追踪代码
            if (pointSnaped != null)
            {
                // The sketch snap marker is updated last, after the feedback has moved, and only
                // when a sketch snap point was found on this move.
                m_pSnappingSketchFeedback.Update(pointSnaped, snappingInfo);
            }
            #endregion
        }

        /// <summary>
        /// 刷新捕捉
        /// </summary>
        /// <param name="hDC"></param>
        public override void Refresh(int hDC)
        {
            // Each existing feedback draws into the given device context; the trace feedback is
            // drawn only while tracing is on.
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
                (m_pTraceFeedback as IDisplayFeedback).Refresh(hDC);
            }
        }

        /// <summary>
        /// 重新开始画
        /// </summary>
        public override void ReStartFeedback()
        {
            IPointCollection pPointCol = null;
            int nCounUse = 0;
            // The last part's vertices are saved before the feedback is cleared, then replayed, so
            // restarting keeps the points already drawn.
            if (m_pGeometry != null && !m_pGeometry.IsEmpty)
            {
                IGeometryCollection pGeoCol = (IGeometryCollection)m_pGeometry;
                int pCount = pGeoCol.GeometryCount;
                if (pCount > 0)
                {
                    // Only the last part is replayed into the new feedback; earlier parts stay in
                    // m_pGeometry. Example: a polygon with rings of 5 and 4 points sets nCounUse
                    // to 4 and replays the second ring. m_pRing becomes null when that part is not
                    // a ring.
                    pPointCol = pGeoCol.get_Geometry(pGeoCol.GeometryCount - 1) as IPointCollection;
                    m_pRing = pPointCol as IRing;

                    nCounUse = pPointCol.PointCount;
                }
                else
                {
                    m_pRing = null;
                }
            }
            // All three feedbacks are ended before the saved points are replayed, so any partly
            // drawn arc or trace is discarded.
            EndFeedback();
            EndArcFeedback();
            EndTraceFeedback();
            if (pPointCol != null)
            {
                for (int i = 0; i < nCounUse; i++)
                {
                    AddToFeedback(pPointCol.get_Point(i));
                }
            }

            RefreshForeground(null);
        }

        /// <summary>
        /// 鼠标左键弹起触发
        /// </summary>
        /// <param name="Button"></param>
        /// <param name="Shift"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            // Mouse up is left to the base tool; all sketch editing happens on mouse down and
            // double-click.
            base.OnMouseUp(Button, Shift, X, Y);
        }

        public override void OnKeyDown(int keyCode, int Shift)
        {
            base.OnKeyDown(keyCode, Shift);
        }

        public override void OnKeyUp(int keyCode, int Shift)
        {
            base.OnKeyUp(keyCode, Shift);
        }

        /// <summary>
        /// 鼠标双击
        /// </summary>
        public override void OnDblClick()
        {
            // An exception from finishing is logged and shown to the user, so it does not escape
            // the double-click event.
            try
            {
                FinishSketch();
            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex.Message);
                MessageHelper.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// 完成
        /// </summary>
        public void FinishSketch()
        {
            // All feedback is ended before the geometry is closed and used, so no rubber-band
            // segment is left on screen.
            EndFeedback();
            EndArcFeedback();
            EndTraceFeedback();

            //如果是构面则需要将面关闭
            if (m_pGeometry is IPolygon)
            {
                // An open polygon is closed before SimplifyPreserveFromTo runs. A polygon that is
                // empty after simplifying is not constructed, but it is still passed to OnDrawEnd
                // below.
                if (!(m_pGeometry as IPolygon).IsClosed)
                {
                    (m_pGeometry as IPolygon).Close();
                }
                (m_pGeometry as IPolygon).SimplifyPreserveFromTo();
                if (!m_pGeometry.IsEmpty)
                {
                    ConstructionFeature();
                }
            }
            else if (m_pGeometry is IPolyline)
            {
                if (!m_pGeometry.IsEmpty)
                {
                    IPolyline polyline = m_pGeometry as IPolyline;
                    // SimplifyNetwork runs before construction and splits the lines where they
                    // cross.
                    polyline.SimplifyNetwork();
                    ConstructionFeature();
                }
            }
            if (EditorSettingClass.Instance.OnDrawEnd != null)
            {
                // Subscribers receive the geometry before it is released just below, so they must
                // copy it if they keep it.
                EditorSettingClass.Instance.OnDrawEnd(this, m_pGeometry);
            }

            //释放内存          
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(m_pGeometry);
            if (m_pPath != null)
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(m_pPath);
            if (m_pRing != null)
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(m_pRing);
            m_pGeometry = null;

            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(m_pRing);
            m_pRing = null;

            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(m_pPath);
            m_pPath = null;

            // The sketch geometry helper is deactivated and its reference cleared at the end of
            // each sketch.
            if (SketchGeometry != null)
            {
                SketchGeometry.Deactivate();
                SketchGeometry = null;
            }

            RefreshForeground(null);
        }
        /// <summary>
        /// 完成
        /// </summary>
        public void ConstructionFeature()
        {
            try
            {
                // The edit operation opens before any setup, so every path below, including the
                // exception handler, must end it with StopOperation or AbortOperation.
                m_pEditor.StartOperation();
                object paramIndex = Type.Missing;
                GeometryBagClass geomBag = new GeometryBagClass();
                // AutoCompleteFromGeometries takes a geometry bag, so the single sketch geometry
                // is wrapped in one.
                geomBag.AddGeometry(m_pGeometry, ref paramIndex, ref paramIndex);
                // The density checker is created on first use only when none was assigned through
                // the density property.
                if (density == null)
                {
                    density = new VerificationOfFeatureNodeDensity(m_pHookHelper);
                }

                IFeatureLayer pTargetFeatureLayer = null;
                if ((m_pEditor as IEngineEditLayers).TargetLayer != null)
                {
                    pTargetFeatureLayer = (m_pEditor as IEngineEditLayers).TargetLayer;

                    // The target layer is made selectable before construction, because the new
                    // features are selected in it by id at the end.
                    pTargetFeatureLayer.Selectable = true;
                    IFeatureClass targetFClass = pTargetFeatureLayer.FeatureClass;
                    IDataset targetDataSet = targetFClass as IDataset;
                    IWorkspace targetWorkspace = m_pEditor.EditWorkspace;
                    IInvalidArea invalidArea = new InvalidAreaClass() as IInvalidArea;

                    IFeatureConstruction autoConstructFeature = new FeatureConstructionClass();
                    IFeatureSelection myFS = (pTargetFeatureLayer as IFeatureSelection);
                    ISelectionSet pSelectionSet = myFS.SelectionSet;
                    // The selection symbol is a fill whose outline uses the green color from
                    // GreenColor; it is set before the new features are selected, so they are
                    // drawn with it.
                    SimpleFillSymbolClass pSymbol = new SimpleFillSymbolClass();
                    //此处是选择要素后绘制的边框颜色及状态，如需修改请在此处进行代码修改
                    ISymbol pOutline = new SimpleLineSymbolClass();
                    (pOutline as ILineSymbol).Color = this.GreenColor();
                    pSymbol.Outline = pOutline as ILineSymbol;
                    myFS.SelectionSymbol = pSymbol as ISymbol;

                    //使用注册的容差值
                    double dTol = 0.0001;
                    // The configured Tolerance setting is used when it parses as a number;
                    // otherwise 0.0001 is used.
                    string strTol = KGIS.Framework.Utils.SysConfigsOprator.GetAppsetingValueByKey("Tolerance");
                    // Example: a Tolerance value of "0.001" gives 0.001; a missing or non-numeric
                    // value makes TryParse return false and set dTol to 0, which this line
                    // replaces with 0.0001.
                    if (!double.TryParse(strTol, out dTol))
                    {
                        dTol = 0.0001;
                    }
                    // Polygons are built only inside the current view extent, from the sketch
                    // lines together with existing features of the target class; the new features
                    // come back as a selection set.
                    autoConstructFeature.AutoCompleteFromGeometries(targetFClass, m_pHookHelper.ActiveView.Extent, geomBag, invalidArea, dTol, targetWorkspace, out pSelectionSet);


                    if (pSelectionSet != null && pSelectionSet.Count > 0)
                    {
                        /* 某些情况会导致选中的图斑状态反而为新增，此时就得有处理*/
                        StringBuilder sb = new StringBuilder();

                        IEnumIDs enumIds = pSelectionSet.IDs;
                        int id = enumIds.Next();
                        List<IFeature> selectedFtrList = new List<IFeature>();
                        // The loop stops at the first id that is not positive; the enumerator
                        // returns -1 when it is exhausted.
                        while (id > 0)
                        {
                            sb.Append(id.ToString() + ",");
                            // Each new feature is read back by id, its shape is given the focus
                            // map's spatial reference, and the feature is stored again before
                            // being added to the list.
                            IFeature f = targetFClass.GetFeature(id);
                            //精度模型管理下此处有可能为null,因为配置地图坐标系参照
                            f.Shape.SpatialReference = this.m_pHookHelper.FocusMap.SpatialReference;
                            IFeatureLayer fl = pTargetFeatureLayer;
                            f.Store();
                            //增加到选中图斑组
                            selectedFtrList.Add(f);
                            id = enumIds.Next();

                        }
                        // The operation is committed only when at least one polygon was created;
                        // with none it is aborted.
                        m_pEditor.StopOperation("AUTO");
                        enumIds.Reset();
                        // Removes the trailing comma, for example "12,15," becomes "12,15" before
                        // it is passed to SelectFeature.
                        sb.Remove(sb.Length - 1, 1);
                        // The new features are selected in the target layer by its name and the
                        // comma-separated id list built in the loop.
                        _MapService.SelectFeature(pTargetFeatureLayer.Name, sb.ToString(), false);
                    }
                    else
                    {
                        m_pEditor.AbortOperation();
                    }
                }
                else
                {
                    // With no target layer the operation is aborted and the user is told to open
                    // an edit session.
                    m_pEditor.AbortOperation();
                    MessageHelper.ShowTips("目标图层为空,请开启编辑会话");
                }
                // The geography of the current extent is redrawn whether or not any polygons were
                // created.
                m_pHookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, m_pHookHelper.ActiveView.Extent);
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画线构面 过程中 双击鼠标 时失败，异常原因: " + ex + " ; ");
                // Any failure aborts the open operation, so partly built features are not
                // committed.
                m_pEditor.AbortOperation();
                MessageHelper.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Builds a pure green RGB color, red 0, green 255, blue 0, used for the selection outline.
        /// </summary>
        private IColor GreenColor()
        {
            IRgbColor newColor = new RgbColorClass();
            newColor.Red = 0;
            newColor.Green = 255;
            newColor.Blue = 0;
            return newColor;
        }
    }
}
