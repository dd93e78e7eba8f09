/*
 * Reshapes the features currently selected in the editor's target layer, using a line the user
 * sketches on the map. OnMouseMove turns the cursor into a map point, snaps it, and stores it in
 * m_pPointCatched. OnMouseDown then adds that stored point to the sketch in m_pGeometry, either as
 * a vertex, as a traced polyline when tracing is on, or as part of a three-click arc. Refresh
 * draws the snapping, sketch and trace feedbacks, and ReStartFeedback rebuilds the sketch from its
 * last part. A double click runs FinishSketch, which cleans up the sketch and calls DrawAndReshape
 * to apply it to every selected feature in one edit operation.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Maps;
using System;
using System.Windows;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using DevExpress.Xpf.Core;
using KGIS.Framework.Menus;
using System.Runtime.Remoting;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    public class ControlsEditingReshapeTool : BaseToolCmd
    {
        /// <summary>
        /// Node density checker used only on polygon results. DrawAndReshape creates it on first
        /// use if nothing was assigned, then reuses it for later reshapes.
        /// </summary>
        public Common.VerificationOfFeatureNodeDensity density { get; set; }
        
        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }
        //ActiveView项从Map被删除时引发的事件
        private void ActiveViewEvents_Event_ItemDeleted(object Item)
        {
            // Any item removed from or added to the active view ends a trace in progress through
            // EndTraceFeedback.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                EndTraceFeedback();
            }
        }
        //添加到ActiveView时引发的事件
        private void ActiveViewEvents_Event_ItemAdded(object Item)
        {
            if (EditorSettingClass.Instance.IsTraceing)
            {
                EndTraceFeedback();
            }
        }
        //活动视图更新时引发的事件
        private void ActiveViewEvents_Event_ContentsChanged()
        {
        }
        /// <summary>
        /// After a pan or zoom, a running trace is rebuilt: the feature cache is refilled around
        /// the last caught point, the traced polylines are recomputed, and the new list is handed
        /// to the trace feedback.
        /// </summary>
        private void M_pAxMapControl_OnExtentUpdated(object sender, IMapControlEvents2_OnExtentUpdatedEvent e)
        {
            if (EditorSettingClass.Instance.IsTraceing)
            {
                if (m_pTraceFeedback != null)
                {
                    FillFeatureCache(m_pPointCatched);
                    GetBeTracedPolyline();
                    this.m_pTraceFeedback.ListBeTracePolyline = m_pListBeTracePolyline;
                }
            }
        }
        /// <summary>
        /// The tool is available only while editing, with a target layer that has a feature class
        /// and at least one selected feature. DrawAndReshape works only on that selection. Any
        /// exception here disables the tool instead of propagating.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                try
                {
                    if (m_pEditor.EditState != esriEngineEditState.esriEngineStateEditing)
                        return false;
                    IFeatureLayer pFeatureLayer = (m_pEditor as IEngineEditLayers).TargetLayer;
                    if (pFeatureLayer == null || pFeatureLayer.FeatureClass == null)
                        return false;
                    if ((pFeatureLayer as IFeatureSelection).SelectionSet.Count <= 0)
                        return false;
                    return true;
                }
                catch (Exception e)
                {
                    LogAPI.Debug("整形要素Enabled异常:" + e.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Only the left button (1) does anything. The point added is m_pPointCatched from the last
        /// OnMouseMove, already snapped, not the raw X and Y.
        /// </summary>
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            if (Button == 1)
            {
                var currentMethod = m_pDisplayFeedbackMethod;
                // On the first click of a sketch, an empty polyline or polygon is created to match
                // the feedback method. Other methods leave m_pGeometry null here.
                if (m_pGeometry == null)
                {
                    switch (currentMethod)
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
                // Three paths follow: tracing, plain vertex adding, and the three-click arc by
                // center point.
                if (currentMethod != DisplayFeedbackMethod.esriArcByCenterlPoint)
                {
                    //开启了追踪线
                    if (EditorSettingClass.Instance.IsTraceing && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                    {
                        // The click is converted to a map point only to test whether snapping
                        // finds a hit. The geometry that gets added still comes from
                        // m_pPointCatched.
                        IPoint pPoint = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                        ISnappingResult pSnappingResult = null;
                        if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
                        {
                            pSnappingResult = m_pPntSnapper.Snap(pPoint);
                        }
                        // No snap hit and no trace running: the click acts as an ordinary vertex,
                        // the same as when tracing is off.
                        if (pSnappingResult == null && m_pTraceFeedback == null)
                        {
                            m_pTraceFeedback = null;
                            switch (currentMethod)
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
                            // No snap hit but a trace is running: the trace feedback returns the
                            // polyline traced up to this point. That polyline is appended whole to
                            // the sketch and the display feedback. A null or empty result adds
                            // nothing.
                            IPolyline pPolyline = AddToTraceFeedBack(m_pPointCatched);
                            if (pPolyline != null && !pPolyline.IsEmpty)
                            {
                                if (currentMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    AddPolylineToPolygon(pPolyline);
                                    AddToFeedback(pPolyline);
                                }
                                else if (currentMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    AddPolylineToPolyline(pPolyline);
                                    AddToFeedback(pPolyline);
                                }
                            }
                        }
                        else
                        {
                            // A snap hit starts a trace from fresh data: visible feature layers
                            // are collected, the cache is filled around the point and candidate
                            // polylines are built. Only then is the point passed to
                            // AddToTraceFeedBack.
                            ListSelectableLayer = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                            FillFeatureCache(m_pPointCatched);
                            GetBeTracedPolyline();
                            IPolyline pPolyline = AddToTraceFeedBack(m_pPointCatched);
                            if (pPolyline != null && !pPolyline.IsEmpty)
                            {
                                if (currentMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    AddPolylineToPolygon(pPolyline);
                                    AddToFeedback(pPolyline);
                                }
                                else if (currentMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    AddPolylineToPolyline(pPolyline);
                                    AddToFeedback(pPolyline);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Tracing is off here, so any trace feedback is dropped and the caught
                        // point is added as a plain vertex to the feedback and the sketch.
                        m_pTraceFeedback = null;
                        switch (currentMethod)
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
                else
                {
                    // Arc clicks are counted in m_nArcPointCount. On the first click, if the
                    // sketch already has points, its last vertex is fed first so the arc starts at
                    // the sketch end. For example, a sketch with 3 points feeds point index 2,
                    // then the clicked point.
                    if (m_nArcPointCount == 0)
                    {
                        //弧段第一个点单击确定
                        IPointCollection pPointCol = m_pGeometry as IPointCollection;
                        int n = pPointCol == null ? 0 : pPointCol.PointCount;
                        if (n >= 1)
                        {
                            var from = pPointCol.get_Point(n - 1);
                            AddToArcFeedback(from);
                            AddToArcFeedback(m_pPointCatched);
                        }
                        else
                        {
                            AddToArcFeedback(m_pPointCatched);
                        }
                    }
                    else if (m_nArcPointCount == 1)
                    {
                        //弧段第二个点单击确定
                        AddToArcFeedback(m_pPointCatched);
                    }
                    else if (m_nArcPointCount == 2)
                    {
                        //弧段第三个点确定，注意此时的m_pPointCatched已变为终点

                        var arc = AddToArcFeedback(m_pPointCatched);
                        // The third click returns the finished arc, whose segment is appended with
                        // AddSegmentToPolygon. Its end point then goes to the feedback. A null arc
                        // adds nothing.
                        if (arc != null)
                        {
                            AddSegmentToPolygon(arc as ISegment);
                            AddToFeedback((arc as ISegment).ToPoint);
                        }
                    }
                }
                // SketchGeometry is updated only when a point was caught, but the foreground is
                // refreshed on every left click.
                if (m_pPointCatched != null)
                {
                    SketchGeometry.Update();
                }
                RefreshForeground(null);
            }
        }

        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            if (Button == 4)//中键
            {
                return;
            }
            //地图坐标
            m_pPointCatched = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
            //捕捉
            if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
            {
                // When snapping finds something, the snap location replaces the raw map point. The
                // snapping feedback is updated with the result even when that result is null.
                ISnappingResult pSnappingResult = m_pPntSnapper.Snap(m_pPointCatched);
                //捕捉反馈
                this.m_pSnappingFeedback.Update(pSnappingResult, 0);
                if (pSnappingResult != null)
                {
                    //捕捉点
                    m_pPointCatched = pSnappingResult.Location;
                }

            }
            //捕捉草绘反馈
            #region SnappingSketch
            string snappingInfo = "";
            // Sketch snapping runs after point snapping and, when it yields a point, overrides
            // m_pPointCatched again. The order is therefore raw point, then snap, then sketch
            // snap.
            IPoint pSnappingGeometry = null;
            if (m_pSnappingEnv != null
            && m_pSnappingEnv.Enabled
            && SnappingSketchFeedback.Enabled)
            {
                //清除显示
                RefreshForeground(null);
                //草绘捕捉
                pSnappingGeometry = SnappingSketch(m_pPointCatched, ref snappingInfo);
                if (pSnappingGeometry != null)
                {
                    m_pPointCatched = pSnappingGeometry;
                }
            }
            #endregion
            // Passes the final point to whichever feedback is active. Exceptions inside this block
            // are ignored.
            try
            {
                var currentMethod = m_pDisplayFeedbackMethod;
                //指针
                switch (currentMethod)
                {
                    case DisplayFeedbackMethod.esriArcByCenterlPoint:
                        {
                            // In arc mode the line feedback follows the cursor until an arc
                            // feedback exists. After two arc clicks, the arc feedback previews the
                            // end point. After one click, nothing moves.
                            if (m_pNewArcFeedback == null && m_pDisplayFeedback != null)
                            {
                                m_pDisplayFeedback.MoveTo(m_pPointCatched);
                            }
                            if (m_pNewArcFeedback != null && m_nArcPointCount == 2)
                            {
                                (m_pNewArcFeedback as IDisplayFeedback).MoveTo(m_pPointCatched);
                            }
                        }
                        break;
                    default:
                        {
                            //开启了追踪线
                            if (EditorSettingClass.Instance.IsTraceing && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                            {
                                // While tracing, the line feedback follows the cursor only until a
                                // trace starts. From then on the trace feedback moves instead,
                                // with a foreground refresh on each move.
                                if (m_pTraceFeedback == null && m_pDisplayFeedback != null)
                                {
                                    m_pDisplayFeedback.MoveTo(m_pPointCatched);
                                }
                                if (m_pTraceFeedback != null)
                                {
                                    m_pTraceFeedback.MoveTo(m_pPointCatched);
                                    RefreshForeground(null);
                                }
                            }
                            else
                            {
                                // Without tracing, polygon and polyline sketches behave the same:
                                // the line feedback, if any, follows the cursor.
                                switch (currentMethod)
                                {
                                    case DisplayFeedbackMethod.esriDrawPolygon:
                                        {
                                            if (m_pDisplayFeedback != null)
                                            {
                                                m_pDisplayFeedback.MoveTo(m_pPointCatched);
                                            }
                                        }
                                        break;
                                    case DisplayFeedbackMethod.esriDrawPolyline:
                                        {
                                            if (m_pDisplayFeedback != null)
                                            {
                                                m_pDisplayFeedback.MoveTo(m_pPointCatched);
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {


            }
            // 显示草绘捕捉
            if (pSnappingGeometry != null)
            {
                // The sketch-snap marker is drawn after the feedbacks move, labelled with the info
                // text that SnappingSketch filled in.
                m_pSnappingSketchFeedback.Update(pSnappingGeometry, snappingInfo);
            }
        }

        /// <summary>
        /// Draws onto the given device context in this order: snapping marker, sketch feedback,
        /// then the trace feedback, which is drawn only while tracing is enabled.
        /// </summary>
        public override void Refresh(int hDC)
        {
            //显示捕捉要素
            if (m_pSnappingFeedback != null)
            {
                m_pSnappingFeedback.Refresh(hDC);
            }
            //显示绘制过程
            if (m_pDisplayFeedback != null)
            {
                m_pDisplayFeedback.Refresh(hDC);
            }
            //显示追踪线
            if (EditorSettingClass.Instance.IsTraceing)
            {
                if (m_pTraceFeedback != null)
                {
                    (m_pTraceFeedback as IDisplayFeedback).Refresh(hDC);
                }
            }
        }
        /// <summary>
        /// 鼠标右击撤销上一个点
        /// </summary>
        public override void ReStartFeedback()
        {
            IPointCollection pPointCollection = null;
            int count = 0;
            // With no sketch or an empty one, pPointCollection stays null, so all feedbacks end
            // and nothing is replayed.
            if (m_pGeometry != null && !m_pGeometry.IsEmpty)
            {
                IGeometryCollection pGeometryCollection = m_pGeometry as IGeometryCollection;
                var n = pGeometryCollection.GeometryCount;
                if (n > 0)
                {
                    // Right click drops the live feedback and replays the points of the last part,
                    // so the sketch restarts from the points already committed. Only the last part
                    // is replayed.
                    pPointCollection = pGeometryCollection.get_Geometry(pGeometryCollection.GeometryCount - 1) as IPointCollection;
                    // m_pRing becomes the last part when that part is a ring. Otherwise the cast
                    // leaves it null.
                    m_pRing = pPointCollection as IRing;
                    count = pPointCollection.PointCount;
                }
                else
                {
                    m_pRing = null;
                }
            }
            // The line, arc and trace feedbacks are all ended before replaying. The loop below
            // then re-adds the stored points in order; for example, a last part of 4 points
            // re-adds indices 0 to 3.
            EndFeedback();
            EndArcFeedback();
            EndTraceFeedback();
            if (pPointCollection != null)
            {
                for (int i = 0; i < count; i++)
                {
                    AddToFeedback(pPointCollection.get_Point(i));
                }
            }
            RefreshForeground(null);
        }
        /// <summary>
        /// Mouse-up and key handling are left entirely to the base tool.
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

        /// <summary>
        /// A double click finishes the sketch. Any exception is logged and shown as an error
        /// message instead of propagating.
        /// </summary>
        public override void OnDblClick()
        {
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


        public  void FinishSketch()
        {
            // All feedbacks end first, so the sketch geometry is complete before it is normalised.
            EndFeedback();
            EndArcFeedback();
            EndTraceFeedback();
            // A polygon sketch is closed if needed and simplified while keeping its from and to
            // points. A polyline is network-simplified. The reshape runs only if the geometry is
            // still non-empty afterwards.
            if (m_pGeometry is IPolygon)
            {
                if (!(m_pGeometry as IPolygon).IsClosed)
                {
                    (m_pGeometry as IPolygon).Close();
                }
                (m_pGeometry as IPolygon).SimplifyPreserveFromTo();
                if (!m_pGeometry.IsEmpty)
                {
                    DrawAndReshape();
                }
            }
            else if (m_pGeometry is IPolyline)
            {
                IPolyline pPolyline = m_pGeometry as IPolyline;
                pPolyline.SimplifyNetwork();
                if (!m_pGeometry.IsEmpty)
                {
                    DrawAndReshape();
                }
            }

            // The OnDrawEnd callback receives the geometry whether or not a reshape ran, including
            // when it is empty, and before it is released.
            if (EditorSettingClass.Instance.OnDrawEnd != null)
            {
                EditorSettingClass.Instance.OnDrawEnd(this, m_pGeometry);
            }
            // The sketch geometry, path and ring are released and set to null. With m_pGeometry
            // null, the next OnMouseDown creates a fresh sketch.
            ComReleaser.ReleaseCOMObject(m_pGeometry);
            if (m_pPath != null) ComReleaser.ReleaseCOMObject(m_pPath);
            if (m_pRing != null) ComReleaser.ReleaseCOMObject(m_pRing);
            m_pGeometry = null;
            ComReleaser.ReleaseCOMObject(m_pRing);
            m_pRing = null;
            ComReleaser.ReleaseCOMObject(m_pPath);
            m_pPath = null;
            // The sketch geometry object is deactivated and dropped before the final foreground
            // refresh.
            if (SketchGeometry != null)
            {
                SketchGeometry.Deactivate();
                SketchGeometry = null;
            }
            RefreshForeground(null);
        }

        /// <summary>
        /// Applies the sketch as a reshape path to each selected feature of the target layer inside
        /// a single edit operation. Any exception aborts the operation and is reported to the user.
        /// </summary>
        private void DrawAndReshape()
        {
            try
            {
                // The density checker is created only on the first reshape and kept for later
                // calls.
                this.density = this.density == null ? new Common.VerificationOfFeatureNodeDensity(this.m_pHookHelper) : this.density;

                // Every vertex of the sketch, across all its parts, is copied into one new path,
                // because Reshape takes an IPath whether the sketch is a polyline or a polygon.
                IPointCollection NewPoints = new PathClass();
                NewPoints.AddPointCollection(m_pGeometry as IPointCollection);
                m_pEditor.StartOperation();
                IFeatureLayer tarLayer = (m_pEditor as IEngineEditLayers).TargetLayer;

                #region 整形 对地物选择出来的做操作
                // The selection's IDs are enumerated after Reset. Next returns -1 once they are
                // exhausted, which ends the loop.
                var idEnum = (tarLayer as IFeatureSelection).SelectionSet.IDs;
                idEnum.Reset();
                var id = -1;
                while ((id = idEnum.Next()) > -1)
                {
                    IFeature item = tarLayer.FeatureClass.GetFeature(id);
                    // ShapeCopy gives a copy, so the stored feature changes only when the reshaped
                    // geometry is assigned to Shape and stored.
                    if (item.ShapeCopy is IPolyline)
                    {
                        IPolyline pPolyline = item.ShapeCopy as IPolyline;
                        pPolyline.Reshape(NewPoints as IPath);
                        // An empty result aborts the whole operation and returns, so features
                        // stored in earlier loop passes are rolled back too.
                        if (pPolyline == null || pPolyline.IsEmpty)
                        {
                            // The edit operation is aborted before returning, so features already
                            // stored in earlier loop passes are rolled back with it.
                            m_pEditor.AbortOperation();
                            return;
                        }
                        item.Shape = pPolyline;
                        item.Store();
                    }
                    else if (item.ShapeCopy is IPolygon)
                    {
                        IPolygon pPolygon = item.ShapeCopy as IPolygon;
                        IGeometryCollection col = pPolygon as IGeometryCollection;
                        IRing ring = null;
                        // Each ring of the polygon is reshaped with the same path in turn, before
                        // the polygon as a whole is checked for emptiness.
                        for (int i = 0; i < col.GeometryCount; i++)
                        {
                            ring = col.get_Geometry(i) as IRing;
                            ring.Reshape(NewPoints as IPath);
                        }
                        if (col == null || (col as IGeometry).IsEmpty)
                        {
                            m_pEditor.AbortOperation();
                            return;
                        }
                        var g = col as IGeometry;
                        // Unlike polylines, polygon results pass through the density check, and
                        // the geometry it returns is what gets stored.
                        g = this.density.Verification(g);
                        item.Shape = g;
                        item.Store();
                    }
                }

                #endregion

                // One StopOperation commits every stored feature as a single edit step.
                m_pEditor.StopOperation("修整要素");
            }
            catch (Exception ex)
            {
                // Any failure inside the loop aborts the operation, discarding features already
                // stored in it, and shows the message.
                m_pEditor.AbortOperation();
                LogAPI.Debug("修整要素失败：" + ex.Message);
                MessageHelper.ShowError("修整要素失败：" + ex.Message);
            }
            // After success or a caught failure, the foreground is cleared and the background and
            // selection are redrawn over the current extent. The early returns above skip this
            // redraw.
            RefreshForeground(null);
            this.m_pHookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGeoSelection, null, this.m_pHookHelper.ActiveView.Extent);
        }      
    }
}
