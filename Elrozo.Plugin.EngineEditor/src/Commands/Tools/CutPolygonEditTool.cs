/*
 * Lets the user sketch a polyline or polygon on the map and then splits features of the editor's
 * target polygon layer with that sketch. Sketching can use snapping, tracing along existing
 * feature edges, or three-click center-point arcs. OnMouseMove turns the cursor into
 * m_pPointCatched (raw, then snapped). OnMouseDown adds that point, a traced polyline or a
 * finished arc to m_pGeometry and to the on-screen feedback, and Refresh redraws the feedback. A
 * double-click runs FinishSketch, which closes and simplifies the geometry, calls CutGeometry,
 * fires OnDrawEnd and releases the sketch state. CutGeometry splits each intersecting feature
 * inside one edit operation and recomputes a configured area field on the resulting features.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using System;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Elrozo.Plugin.EngineEditor.helper;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    /// <summary>
    /// 裁剪工具
    /// </summary>
    public class CutPolygonEditTool : BaseToolCmd
    {
        /// <summary>
        /// Only delegates to the base class, so all hook-dependent setup (map control, editor,
        /// snapping objects) comes from there.
        /// </summary>
        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }
        /// <summary>
        /// 删除后
        /// </summary>
        /// <param name="Item"></param>
        private void ActiveViewEvents_Event_ItemDeleted(object Item)
        {
            // Acts only while tracing is switched on: any trace in progress is ended when an item
            // is deleted from the view.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                EndTraceFeedback();
            }
        }
        /// <summary>
        /// 增加后
        /// </summary>
        /// <param name="Item"></param>
        private void ActiveViewEvents_Event_ItemAdded(object Item)
        {
            // Same rule as for deletion: adding an item while tracing ends the current trace
            // feedback.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                EndTraceFeedback();
            }
        }
        private void ActiveViewEvents_Event_ContentsChanged()
        {

        }
        private void M_pAxMapControl_OnExtentUpdated(object sender,
     ESRI.ArcGIS.Controls.IMapControlEvents2_OnExtentUpdatedEvent e)
        {
            // Only when tracing is on and a trace is active is the feature cache refilled around
            // the last caught point and the traced polylines recomputed and handed to the trace
            // feedback, so the trace works from data gathered after the extent change.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                if (m_pTraceFeedback != null)
                {
                    FillFeatureCache(m_pPointCatched);
                    GetBeTracedPolyline();
                    m_pTraceFeedback.ListBeTracePolyline = m_pListBeTracePolyline;
                }
            }
        }

        /// <summary>
        /// The tool is enabled only while editing, and only when the target layer is a feature
        /// layer whose feature class stores polygons; polyline or point target layers disable it.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (m_pEditor.EditState != esriEngineEditState.esriEngineStateEditing)
                    return false;

                // m_pEditor must be an EngineEditorClass for TargetLayer to be read.
                ILayer pLayer = (m_pEditor as EngineEditorClass).TargetLayer;

                if (m_pEditor.EditState == esriEngineEditState.esriEngineStateEditing && pLayer != null && pLayer is IFeatureLayer &&
                    (pLayer as IFeatureLayer).FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                {
                    return true;
                }
                return false;
            }
        }
        #region 鼠标

        /// <summary>
        /// Only the left button (value 1) adds to the sketch; the point used is m_pPointCatched
        /// from the last OnMouseMove, not X and Y, except for the separate snap test in the trace
        /// branch.
        /// </summary>
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            //鼠标左键
            if (Button == 1)
            {
                DisplayFeedbackMethod resultMethod = m_pDisplayFeedbackMethod;

                #region 判断操作方式
                // A sketch geometry is created only when none exists, and its type follows the
                // feedback method; the arc method creates none here.
                if (m_pGeometry == null)
                {
                    switch (resultMethod)
                    {
                        case DisplayFeedbackMethod.esriDrawPolyline:                         
                            NewPolyline();
                            break;
                        case DisplayFeedbackMethod.esriDrawPolygon:
                            NewPolygon();
                            break;
                    }
                }

                // Every method other than the center-point arc goes through vertex or trace
                // adding; the arc method goes to the three-click counter below.
                if (resultMethod != DisplayFeedbackMethod.esriArcByCenterlPoint)
                {
                    #region 追踪
                    // Tracing applies only when the setting is on and the method is polygon or
                    // polyline.
                    if (EditorSettingClass.Instance.IsTraceing
                        && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon
                        || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                    {
                        // The raw click is snapped on its own here; the snap result only chooses
                        // among the three branches, while the point actually added is still
                        // m_pPointCatched.
                        IPoint pointO = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                        ISnappingResult pSnappingResult = null;

                        if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
                        {
                            pSnappingResult = m_pPntSnapper.Snap(pointO);
                        }
                        // No snap and no trace in progress: the click is a plain vertex. No snap
                        // with a trace in progress: the trace is extended. A snap hit: the layer
                        // list and feature cache are rebuilt and the trace starts or continues
                        // from the caught point.
                        if (pSnappingResult == null && m_pTraceFeedback == null)
                        {
                            m_pTraceFeedback = null;
                            switch (resultMethod)
                            {
                                case DisplayFeedbackMethod.esriDrawPolygon:
                                    AddToFeedback(m_pPointCatched);
                                    AddPointToPolygon(m_pPointCatched);
                                    break;
                                case DisplayFeedbackMethod.esriDrawPolyline:
                                    AddToFeedback(m_pPointCatched);
                                    AddPointToPolyline(m_pPointCatched);
                                    break;
                            }
                        }
                        else if (pSnappingResult == null && m_pTraceFeedback != null)
                        {
                            // AddToTraceFeedBack returns the traced piece up to this point; a null
                            // or empty result adds nothing to the sketch.
                            IPolyline pAddPolyline = AddToTraceFeedBack(m_pPointCatched);
                            if (pAddPolyline != null && !pAddPolyline.IsEmpty)
                            {
                                if (resultMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    // A traced piece is appended as a whole polyline, so one click
                                    // can add many vertices at once.
                                    AddPolylineToPolygon(pAddPolyline);
                                    AddToFeedback(pAddPolyline);
                                }
                                else if (resultMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    AddPolylineToPolyline(pAddPolyline);
                                    AddToFeedback(pAddPolyline);
                                }
                            }
                        }
                        else
                        {
                            // The visible feature layers are gathered again on every snapped
                            // click, so layers shown or hidden since the previous click are taken
                            // into account.
                            ListSelectableLayer = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                            FillFeatureCache(m_pPointCatched);
                            GetBeTracedPolyline();
                            IPolyline pAddPolyline = AddToTraceFeedBack(m_pPointCatched);

                            if (pAddPolyline != null && !pAddPolyline.IsEmpty)
                            {
                                if (resultMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    AddPolylineToPolygon(pAddPolyline);
                                    AddToFeedback(pAddPolyline);
                                }
                                else if (resultMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    AddPolylineToPolyline(pAddPolyline);
                                    AddToFeedback(pAddPolyline);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without tracing, any trace feedback is dropped and the caught point
                        // becomes a plain vertex.
                        m_pTraceFeedback = null;
                        switch (resultMethod)
                        {
                            case DisplayFeedbackMethod.esriDrawPolygon:
                                AddToFeedback(m_pPointCatched);
                                AddPointToPolygon(m_pPointCatched);
                                break;
                            case DisplayFeedbackMethod.esriDrawPolyline:
                                AddToFeedback(m_pPointCatched);
                                AddPointToPolyline(m_pPointCatched);
                                break;
                        }
                    }
                    #endregion
                }
                else
                {
                    //画圆弧
                    if (m_nArcPointCount == 0)
                    {
                        // Arcs take three clicks, counted by m_nArcPointCount. On the first click,
                        // if the sketch already has vertices, its last vertex is fed first so the
                        // arc starts at the sketch's end; for example, with 4 existing points,
                        // point 3 and then the caught point are fed. With no vertices, only the
                        // caught point is fed.
                        IPointCollection pPointCol = m_pGeometry as IPointCollection;
                        int count = pPointCol == null ? 0 : pPointCol.PointCount;
                        if (count >= 1)
                        {
                            IPoint lastVertex = pPointCol.get_Point(count - 1);
                            AddToArcFeedback(lastVertex);
                            AddToArcFeedback(m_pPointCatched);
                        }
                        else
                        {
                            AddToArcFeedback(m_pPointCatched);
                        }
                    }
                    else if (m_nArcPointCount == 1)
                    {
                        // The second click adds the next arc-defining point without finishing the
                        // arc.
                        AddToArcFeedback(m_pPointCatched);
                    }
                    else if (m_nArcPointCount == 2)
                    {
                        //弧完成
                        ICircularArc circularArc = AddToArcFeedback(m_pPointCatched);
                        // The third click returns the finished arc. It is appended as a segment,
                        // and the feedback continues from the arc's end point so the next vertex
                        // joins it.
                        if (circularArc != null)
                        {
                            AddSegmentToPolygon(circularArc as ISegment);
                            AddToFeedback((circularArc as ISegment).ToPoint);
                        }
                    }
                }

                // SketchGeometry is updated only when a point was caught, but the foreground is
                // redrawn in every case.
                if (m_pPointCatched != null)
                {
                    SketchGeometry.Update();
                }
                RefreshForeground();
                #endregion
            }
        }

        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            // A button value of 4 returns at once, so m_pPointCatched and all feedback keep their
            // previous state.
            if (Button == 4)
            {
                return;
            }

            #region 捕捉和辅助功能设置
            // m_pPointCatched is recomputed on every move, and the next OnMouseDown uses this
            // value as its vertex.
            m_pPointCatched = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
            if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
            {
                // First-stage snapping: when a snap is found, its location replaces the raw map
                // point.
                ISnappingResult pSnappingResult = m_pPntSnapper.Snap(m_pPointCatched);
                m_pSnappingFeedback.Update(pSnappingResult, 0);
                if (pSnappingResult != null)
                {
                    m_pPointCatched = pSnappingResult.Location;
                }
            }
            #endregion

            #region 捕捉辅助
            string comboxLayerName = "";  //控制下拉框置为相关图层
            IPoint pSnapPoint = null;       //捕捉点
            // Second-stage sketch snapping runs only when both the snapping environment and
            // SnappingSketchFeedback are enabled. It overrides the first-stage point and fills
            // comboxLayerName by reference for the layer display at the end.
            if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled && SnappingSketchFeedback.Enabled)
            {
                RefreshForeground();
                pSnapPoint = SnappingSketch(m_pPointCatched, ref comboxLayerName);
                if (pSnapPoint != null)
                {
                    m_pPointCatched = pSnapPoint;
                }
            }
            #endregion

            //屏幕显示跟踪移动
            try
            {
                // Exceptions raised while moving feedback are swallowed, so the snap-layer display
                // below still runs.
                DisplayFeedbackMethod resultMethod = m_pDisplayFeedbackMethod;
                if (resultMethod == DisplayFeedbackMethod.esriArcByCenterlPoint)
                {
                    // In arc mode, the ordinary feedback follows the cursor until arc feedback
                    // exists; after that, the arc feedback moves only at the third-point stage.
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
                }
                else
                {
                    #region 捕捉追踪
                    if (EditorSettingClass.Instance.IsTraceing
                        && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon
                        || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                    {
                        // While tracing, the ordinary feedback follows the cursor until a trace
                        // starts; from then on the trace feedback follows it and the foreground is
                        // refreshed on each move.
                        if (m_pTraceFeedback == null && m_pDisplayFeedback != null)
                        {
                            m_pDisplayFeedback.MoveTo(m_pPointCatched);
                        }
                        if (m_pTraceFeedback != null)
                        {
                            ((IDisplayFeedback)m_pTraceFeedback).MoveTo(m_pPointCatched);
                            RefreshForeground();
                        }
                    }
                    else
                    {
                        // The polygon and polyline cases act the same way: the rubber-band
                        // feedback follows the caught point.
                        switch (resultMethod)
                        {
                            case DisplayFeedbackMethod.esriDrawPolygon:
                                if (m_pDisplayFeedback != null)
                                {
                                    //点对齐方式
                                    m_pDisplayFeedback.MoveTo(m_pPointCatched);
                                }
                                break;
                            case DisplayFeedbackMethod.esriDrawPolyline:
                                if (m_pDisplayFeedback != null)
                                {
                                    //点对齐方式
                                    m_pDisplayFeedback.MoveTo(m_pPointCatched);
                                }
                                break;
                        }
                    }
                    #endregion
                }
            }
            catch (Exception)
            {

            }

            #region 捕捉图层显示
            // The snapped layer is shown only when second-stage sketch snapping produced a point.
            if (pSnapPoint != null)
            {               
                m_pSnappingSketchFeedback.Update(pSnapPoint, comboxLayerName);
            }
            #endregion
        }

        /// <summary>
        /// Draws snapping, sketch and trace feedback on the given device context in that order;
        /// trace feedback is drawn only while tracing is on.
        /// </summary>
        public override void Refresh(int hDC)
        {
            if (m_pSnappingFeedback != null)
            {
                m_pSnappingFeedback.Refresh(hDC);
            }

            if (m_pDisplayFeedback != null)
            {
                m_pDisplayFeedback.Refresh(hDC);
            }
            if (EditorSettingClass.Instance.IsTraceing)
            {
                if (m_pTraceFeedback != null)
                {
                    ((IDisplayFeedback)m_pTraceFeedback).Refresh(hDC);
                }
            }
        }
        /// <summary>
        /// 提交当前编辑，并重新开始反馈
        /// </summary>
        public override void ReStartFeedback()
        {
            // Only the last part of the current geometry is replayed. Its points are read first,
            // then all three feedbacks are ended, and then the points are added again as a fresh
            // feedback. For example, if the second of two rings has 5 points, AddToFeedback is
            // called 5 times.
            IPointCollection pointCol = null;
            int count = 0;
            if (m_pGeometry != null && !m_pGeometry.IsEmpty)
            {
                IGeometryCollection pGeometryCol = m_pGeometry as IGeometryCollection;
                int geoCount = pGeometryCol.GeometryCount;
                if (geoCount > 0)
                {
                    pointCol = pGeometryCol.get_Geometry(pGeometryCol.GeometryCount - 1) as IPointCollection;
                    // m_pRing becomes that part when it is a ring, and becomes null when the part
                    // is another kind of path.
                    m_pRing = pointCol as IRing;
                    count = pointCol.PointCount;
                }
                else
                {
                    // With no parts, pointCol stays null and nothing is replayed after the
                    // feedbacks are ended.
                    m_pRing = null;
                }
            }

            EndFeedback();
            EndArcFeedback();
            EndTraceFeedback();

            if (pointCol != null)
            {
                for (int i = 0; i < count; i++)
                {
                    AddToFeedback(pointCol.get_Point(i));
                }
            }
            RefreshForeground();
        }
        /// <summary>
        /// Mouse-up and key handling are left entirely to the base class.
        /// </summary>
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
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
        #endregion

        #region 双击事件
        /// <summary>
        /// 双击事件
        /// </summary>
        public override void OnDblClick()
        {
            try
            {
                // The notification is sent only after FinishSketch returns. An exception is logged
                // and shown to the user, and in that case no message is sent.
                FinishSketch();
                KGIS.Framework.Platform.Platform.Instance.SendMsg(new KGIS.Framework.Utils.Interface.NotifyMsgPackage()
                {
                    Content = "Cut",
                    MsgType = "RefreshTBBGDetail"
                });
            }
            catch (Exception exp)
            {
                LogAPI.Debug(exp.Message);
                MessageHelper.ShowError(exp.Message);
            }
        }
        /// <summary>
        /// 完成编辑
        /// </summary>
        public void FinishSketch()
        {
            // Feedbacks are ended before the geometry is finalised. A polygon is closed and then
            // simplified, a polyline is network-simplified, and the cut runs only on a non-empty
            // result.
            EndFeedback();
            EndArcFeedback();
            EndTraceFeedback();
            if (m_pGeometry is IPolygon)
            {
                if (!(m_pGeometry as IPolygon).IsClosed)
                {
                    (m_pGeometry as IPolygon).Close();
                }

                (m_pGeometry as IPolygon).SimplifyPreserveFromTo();

                // Emptiness is checked after simplifying, because simplifying a polygon with no
                // area can leave it empty.
                if (!m_pGeometry.IsEmpty)
                {
                    CutGeometry();
                }
            }
            else if (m_pGeometry is IPolyline)
            {
                if (!m_pGeometry.IsEmpty)
                {
                    IPolyline pPolyline = m_pGeometry as IPolyline;
                    pPolyline.SimplifyNetwork();

                    CutGeometry();
                }
            }


            // The callback receives m_pGeometry just before it is released below, so a handler
            // should not keep the object past the call.
            if (EditorSettingClass.Instance.OnDrawEnd != null)
            {
                EditorSettingClass.Instance.OnDrawEnd(this, m_pGeometry);
            }

            //释放
            ComReleaser.ReleaseCOMObject(m_pGeometry);
            // Nulling the fields after release makes the next OnMouseDown create a new geometry,
            // since it checks m_pGeometry for null.
            m_pGeometry = null;
            ComReleaser.ReleaseCOMObject(m_pRing);
            m_pRing = null;
            ComReleaser.ReleaseCOMObject(m_pPath);
            m_pPath = null;

            // The sketch object is deactivated and dropped so the next sketch starts without the
            // old one.
            if (SketchGeometry != null)
            {
                SketchGeometry.Deactivate();
                SketchGeometry = null;
            }
            RefreshForeground();
        }

        /// <summary>
        /// 使用图形裁剪要素图层
        /// </summary>
        public void CutGeometry()
        {
            // Nothing is cut unless the editor is editing, a target layer is set and the geometry
            // is non-empty. The target layer is then used as a feature layer.
            if (this.m_pEditor.EditState != esriEngineEditState.esriEngineStateEditing)
                return;

            if ((this.m_pEditor as EngineEditorClass).TargetLayer == null)
                return;
            if (m_pGeometry.IsEmpty) return;

            IFeatureLayer pFeatureLayer = (this.m_pEditor as EngineEditorClass).TargetLayer as IFeatureLayer;
            IDataset dataset = pFeatureLayer.FeatureClass as IDataset;
            // 读取config判断该图层下是否有要素填充临时字段，读取要素的面积。
            string areaUpdateConfigPath = SysAppPath.GetAreaUpdateConfigPath();
            string areaFiled = string.Empty;
            // The area field name is looked up by dataset name only when the config path is
            // non-blank and the file exists; otherwise areaFiled stays empty and no areas are
            // written.
            if (!string.IsNullOrWhiteSpace(areaUpdateConfigPath) && File.Exists(areaUpdateConfigPath))
                areaFiled = AreaConfigHelper.GetAreaPropertyByLayerName(dataset.Name);

            // isDirty records whether any split returned a result set, which decides between
            // stopping and aborting the edit operation.
            bool isDirty = false;
            Cursor.Current = Cursors.WaitCursor;

            IFeatureCursor pFCursor = null;
            ICursor selectionCursor = null; //Selection cursor
            IFeature pFeature = null;

            IPointCollection pPointCol = null;
            IIdentify pIdentify = null;
            try
            {

                //获取源数据区域内的所有要素
                ISpatialFilter pSpatialFilter = new SpatialFilterClass();
                // Only features intersecting the sketch are cut. If the layer has a selection,
                // only intersecting selected features are searched; for example, with 3 selected
                // features of which 1 intersects, just that 1 is split. Otherwise the whole
                // feature class is searched.
                pSpatialFilter.Geometry = m_pGeometry;
                pSpatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;

                IFeatureSelection pFeatureSelection = pFeatureLayer as IFeatureSelection;
                if (pFeatureSelection.SelectionSet.Count > 0)
                {
                    ISelectionSet pSelectionSet = pFeatureSelection.SelectionSet;
                    pSelectionSet.Search(pSpatialFilter, false, out selectionCursor);
                    pFCursor = selectionCursor as IFeatureCursor;
                }
                else
                {
                    pFCursor = pFeatureLayer.FeatureClass.Search(pSpatialFilter, false);
                }

                //使用Geometry裁剪
                //使用IFeatureEdit::Split方法进行裁剪
                pFeature = pFCursor.NextFeature();
                // If there is no first feature, or its shape is empty, the method returns before
                // an edit operation is started; the finally block still releases the cursor and
                // refreshes the view.
                if (pFeature == null || pFeature.ShapeCopy.IsEmpty)
                {
                    return;
                }

                // All splits share one edit operation, so a single undo reverses the whole cut.
                m_pEditor.StartOperation();

                while (pFeature != null)
                {
                    try
                    {
                        IFeatureEdit pFeatureEdit = pFeature as IFeatureEdit;
                        // A non-null set returned by Split marks the edit as dirty and holds the
                        // features produced by the split.
                        ISet pFeSet = pFeatureEdit.Split(m_pGeometry);

                        if (pFeSet != null)
                        {
                            // The set is reset so Next starts from the first resulting feature.
                            pFeSet.Reset();
                            // 图形裁剪后如果改变了区域
                            isDirty = true;
                            // Areas are recomputed only when an area field is configured and
                            // actually exists in the feature's fields, since FindField returns -1
                            // when the name is missing.
                            if (!string.IsNullOrWhiteSpace(areaFiled))
                            {
                                int areaIndex = pFeature.Fields.FindField(areaFiled);
                                int bsmIndex = pFeature.Fields.FindField("BSM");
                                if (areaIndex > -1)
                                {
                                    List<IFeatureClass> ChangedFeatureList = new List<IFeatureClass>();
                                    ChangedFeatureList.Add(pFeatureLayer.FeatureClass);
                                    //修改分割面积
                                    IFeature tempFeature = null;
                                    tempFeature = pFeSet.Next() as IFeature;
                                    string bsmValue = string.Empty;
                                    int count = 0;
                                    while (tempFeature != null)
                                    {
                                        count++;
                                        // Each resulting feature's area comes from a copy of its
                                        // shape. For the dataset named LSYD it is scaled by
                                        // 0.0001, then rounded to 2 decimals: 12345.678 becomes
                                        // 1.2345678 and then 1.23, while other datasets store
                                        // 12345.68. Store writes each value.
                                        IArea currentArea = tempFeature.ShapeCopy as IArea;
                                        double area = currentArea.Area;
                                        if (dataset.Name == "LSYD")
                                        {
                                            area *= 0.0001;
                                        }
                                        area = Math.Round(area, 2);
                                        tempFeature.set_Value(areaIndex, area);
                                        tempFeature.Store();
                                        tempFeature = pFeSet.Next() as IFeature;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // A failure on one feature is only logged. The finally block releases that
                        // feature and advances the cursor, so the remaining features are still
                        // split.
                        LogAPI.Debug("图斑裁剪失败：" + exp.Message);
                    }
                    finally
                    {
                        ComReleaser.ReleaseCOMObject(pFeature);
                        pFeature = pFCursor.NextFeature();
                    }

                }

                // When at least one split happened, the map selection is cleared and the operation
                // is stopped under its name; otherwise it is aborted, so an empty operation is not
                // kept.
                if (isDirty)
                {
                    if (m_pEditor.Map.SelectionCount > 0)
                    {
                        m_pEditor.Map.ClearSelection();
                    }

                    //Stop the current edit operation
                    m_pEditor.StopOperation("Cut Polygons Without Selection");
                }
                else
                {
                    m_pEditor.AbortOperation();
                }

                IActiveView pAV = m_pEditor.Map as IActiveView;
                // The background and selection phases are redrawn over the current extent so the
                // split features and the cleared selection show at once.
                pAV.PartialRefresh(esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGeoSelection, null, pAV.Extent);
            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex);
                // Any failure outside the per-feature handling aborts the whole operation, so none
                // of its splits are kept.
                m_pEditor.AbortOperation();
            }
            finally
            {
                // The feature and cursors still held are handed to a ComReleaser and released when
                // the using block ends, on normal, early-return and error paths alike.
                using (ComReleaser pComReleaser = new ComReleaser())
                {
                    if (pFeature != null)
                    {
                        pComReleaser.ManageLifetime(pFeature);
                    }

                    if (pFCursor != null)
                    {
                        pComReleaser.ManageLifetime(pFCursor);
                    }
                    if (selectionCursor != null)
                    {
                        pComReleaser.ManageLifetime(selectionCursor);
                    }
                    if (pIdentify == null)
                    {
                        pComReleaser.ManageLifetime(pFCursor);
                    }
                    if (pPointCol == null)
                    {
                        pComReleaser.ManageLifetime(pPointCol);
                    }
                }

                // The geography phase is refreshed in every case, including when nothing was cut.
                m_pHookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, null);
            }

        }
        #endregion

    }
}
