/*
 * Lets the user sketch a new polyline or polygon on the map. OnMouseMove keeps m_pPointCatched
 * current as the raw cursor position, replaced by a snapped point when snapping finds one, and
 * moves the active rubber-band feedback to it. OnMouseDown then adds that point to the sketch
 * geometry in one of three ways: as a plain vertex, as one of three clicks that make a
 * center-point arc, or as part of a polyline traced along existing features once a click snaps.
 * Feedback objects and the m_pGeometry, m_pPath and m_pRing parts are shared state with the base
 * tool. FinishSketch, reached by double-click or the navigation bar, closes and simplifies the
 * result. For a polygon it also hands the result to the engine edit sketch, and both kinds raise
 * OnDrawEnd before all sketch state is released.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Platform;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Utils;
using DevExpress.XtraEditors;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using KGIS.Framework.Commands;
using KGIS.Framework.Maps;
using System.Windows.Forms;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    public class CmdAddFeatureTool : BaseToolCmd
    {
        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }           
        #region AE事件
        //要素被删除时，事件被触发。
        private void ActiveViewEvents_Event_ItemDeleted(object Item)
        {
            // While tracing, an item removed from the active view ends the trace feedback in
            // progress; an item being added (below) does the same.
            if (EditorSettingClass.Instance.IsTraceing)
            {
                this.EndTraceFeedback();
            }
        }

        //要素被添加时，事件被触发。
        private void ActiveViewEvents_Event_ItemAdded(object Item)
        {
            if (EditorSettingClass.Instance.IsTraceing)
            {
                this.EndTraceFeedback();
            }
        }

        //视图窗口内容改变时，事件被触发
        private void ActiveViewEvents_Event_ContentsChanged()
        {

        }

        private void M_pAxMapControl_OnExtentUpdated(object sender, IMapControlEvents2_OnExtentUpdatedEvent e)
        {
            // When the extent changes during a trace, the feature cache is refilled around the
            // last caught point and the traced polylines are rebuilt. The list the trace feedback
            // follows is then replaced, so the cache must be filled before GetBeTracedPolyline
            // runs.
            if (EditorSettingClass.Instance.IsTraceing&&this.m_pTraceFeedback!=null)
            {
                FillFeatureCache(this.m_pPointCatched);              
                GetBeTracedPolyline();
                this.m_pTraceFeedback.ListBeTracePolyline = this.m_pListBeTracePolyline;              
                
            }
        }
        #endregion AE事件
        /// <summary>
        /// The tool is usable only while an editor exists, is in the editing state and has a target
        /// layer; any one of these missing disables it.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                    if (this.m_pEditor == null)
                    {
                        return false;
                    }
                    if (this.m_pEditor.EditState != esriEngineEditState.esriEngineStateEditing)
                    {
                        return false;
                    }
                    if ((this.m_pEditor as EngineEditorClass).TargetLayer == null)
                    {
                        return false;
                    }

                    return true;
            }
        }        
        
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            if (Button == 1)//鼠标左键
            {
                DisplayFeedbackMethod currentMethod = m_pDisplayFeedbackMethod;
                // The first click of a new sketch creates the empty polyline or polygon. Arc mode
                // creates nothing here and relies on geometry that already exists.
                if (m_pGeometry == null)
                {
                    switch (currentMethod)
                    {
                        case DisplayFeedbackMethod.esriDrawPolyline:
                            NewPolyline();//新建一要素线
                            break;
                        case DisplayFeedbackMethod.esriDrawPolygon:
                            NewPolygon();//新建一要素面   
                            break;
                    }
                }              
                // m_nArcPointCount counts the arc points collected so far. At 0, an existing
                // sketch's last vertex becomes the arc's first point and the click its second; for
                // example, a polygon with 3 vertices feeds vertex index 2 and then the click. A
                // sketch with no points uses the click alone.
                if (currentMethod == DisplayFeedbackMethod.esriArcByCenterlPoint)
                {
                    if (m_nArcPointCount == 0)
                    {
                        IPointCollection pPointCol = this.m_pGeometry as IPointCollection;
                        int nPointCount = pPointCol == null ? 0 : pPointCol.PointCount;
                        if (nPointCount >= 1)
                        {
                            IPoint pPoint = pPointCol.get_Point(nPointCount - 1);
                            AddToArcFeedback(pPoint);
                            AddToArcFeedback(m_pPointCatched);
                        }
                        else
                        {
                            AddToArcFeedback(m_pPointCatched);
                        }
                    }
                    else if (m_nArcPointCount == 1)//绘制终点
                    {
                        AddToArcFeedback(m_pPointCatched);
                    }
                    else if (m_nArcPointCount == 2)
                    {
                        // The third click completes the arc. Only the polygon receives it as a
                        // segment, and a new rubber band starts from the arc's end point so
                        // drawing continues from there.
                        ICircularArc pArc = AddToArcFeedback(m_pPointCatched);
                        if (pArc != null)
                        {
                            AddSegmentToPolygon(pArc as ISegment);
                            //继续下一段的绘制
                            AddToFeedback((pArc as ISegment).ToPoint);
                        }
                    }

                }
                else
                {
                    // Tracing applies only to polygon and polyline drawing. A snap hit starts a
                    // trace. Without a snap, a click extends a running trace or, when none is
                    // running, adds a plain vertex.
                    if(EditorSettingClass.Instance.IsTraceing && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                    {
                        // The click is snapped again from its raw screen position only to decide
                        // whether a trace starts; m_pPointCatched, set in OnMouseMove, stays the
                        // point that is actually added.
                        IPoint pMapPoint = this.m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                        ESRI.ArcGIS.Controls.ISnappingResult pSnappingResult = null;
                        if (m_pSnappingEnv != null&&m_pSnappingEnv.Enabled)
                        {
                            pSnappingResult = this.m_pPntSnapper.Snap(pMapPoint);
                        }
                        //没有捕捉到点，而且不在追踪图层上
                        if (pSnappingResult == null&&m_pTraceFeedback==null)
                        {
                            m_pTraceFeedback = null;
                            switch (currentMethod)
                            {                              
                                case DisplayFeedbackMethod.esriDrawPolygon:
                                    this.AddToFeedback(m_pPointCatched);
                                    AddPointToPolygon(m_pPointCatched);
                                    break;
                                case DisplayFeedbackMethod.esriDrawPolyline:
                                    this.AddToFeedback(m_pPointCatched);
                                    AddPointToPolyline(m_pPointCatched);
                                    break;
                            }
                        }
                        else if(pSnappingResult == null && m_pTraceFeedback != null)
                        {
                            // With a trace running, the polyline traced up to the click is
                            // appended to the sketch and shown, but only when it is non-empty; an
                            // empty or null result adds nothing.
                            IPolyline pPolyline = this.AddToTraceFeedBack(m_pPointCatched);
                            if (pPolyline != null && !pPolyline.IsEmpty)
                            {
                                if (currentMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    this.AddPolylineToPolygon(pPolyline);
                                    //将该折线显示出来
                                    this.AddToFeedback(pPolyline);
                                }
                                else if (currentMethod==DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    this.AddPolylineToPolyline(pPolyline);
                                    //将该折线显示出来
                                    this.AddToFeedback(pPolyline);
                                }
                            }
                            
                        }
                        else
                        {                            
                            // The layer list is rebuilt from every visible feature layer before
                            // the cache is filled and the traced lines are computed from it. The
                            // trace then runs from the caught point.
                            ListSelectableLayer = KGIS.Framework.Maps.MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                            //填充图层
                            FillFeatureCache(m_pPointCatched);
                            GetBeTracedPolyline();                           
                            IPolyline pPolyline = this.AddToTraceFeedBack(m_pPointCatched);
                            if (pPolyline != null && !pPolyline.IsEmpty)
                            {
                                if (currentMethod == DisplayFeedbackMethod.esriDrawPolygon)
                                {
                                    this.AddPolylineToPolygon(pPolyline);
                                    //将该折线显示出来
                                    this.AddToFeedback(pPolyline);
                                }
                                else if (currentMethod == DisplayFeedbackMethod.esriDrawPolyline)
                                {
                                    this.AddPolylineToPolyline(pPolyline);
                                    //将该折线显示出来
                                    this.AddToFeedback(pPolyline);
                                }
                            }
                        }

                    }
                    else
                    {
                        // Outside tracing, any trace feedback is dropped, and the click goes to
                        // both the rubber band and the geometry as one vertex.
                        m_pTraceFeedback = null;
                        switch (currentMethod)
                        {
                            
                            case DisplayFeedbackMethod.esriDrawPolygon:
                                this.AddToFeedback(m_pPointCatched);
                                AddPointToPolygon(m_pPointCatched);
                                break;
                            case DisplayFeedbackMethod.esriDrawPolyline:
                                this.AddToFeedback(m_pPointCatched);
                                AddPointToPolyline(m_pPointCatched);
                                break;
                        }
                    }                  
                    
                }
                // The sketch geometry is updated only when a point was caught; the foreground is
                // always redrawn so the feedback shows the new state.
                if (m_pPointCatched != null)
                    this.SketchGeometry.Update();
                this.RefreshForeground(null);
            }
        }

        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            // Moves with the middle button held (Button 4) change nothing.
            if (Button == 4)      //鼠标中键
            {
            }
            else
            {
                // The caught point is refined in order: raw map point, then the snapping
                // environment's result, then the sketch-snapping result. A later step that finds a
                // point overrides the earlier one.
                m_pPointCatched = m_pMapControl.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);                

                string tips;
                IPoint pToPoint; // 新坐标点
                if (m_pSnappingEnv != null&&m_pSnappingEnv.Enabled)
                {
                    //捕捉到的点
                    ISnappingResult pSnappingResult = m_pPntSnapper.Snap(m_pPointCatched);
                    //通过方案改变鼠标捕捉点                     
                    m_pSnappingFeedback.Update(pSnappingResult, 0);

                    if (pSnappingResult != null)
                        m_pPointCatched = pSnappingResult.Location;
                }

                #region 与所有图层要素捕捉
                tips = "";
                pToPoint = null;
                // Sketch snapping runs only when both the snapping environment and
                // SnappingSketchFeedback are enabled. It fills tips by reference, and those tips
                // are drawn after the feedback has moved.
                if (m_pSnappingEnv != null&&m_pSnappingEnv.Enabled && SnappingSketchFeedback.Enabled)
                {
                    RefreshForeground();

                    pToPoint = SnappingSketch(m_pPointCatched, ref tips);//与所有图层要素捕捉

                    if (pToPoint != null)
                       m_pPointCatched = pToPoint;

                }

                #endregion//与所有图层要素捕捉

                try
                {
                    DisplayFeedbackMethod currentMethod = m_pDisplayFeedbackMethod;
                    // In arc mode the ordinary rubber band follows the cursor until arc feedback
                    // exists. After that, the arc follows only once two arc points are in and the
                    // third is pending.
                    if (currentMethod == DisplayFeedbackMethod.esriArcByCenterlPoint)
                    {
                        if (this.m_pNewArcFeedback == null)
                        {
                            if (this.m_pDisplayFeedback != null)
                            {
                                ((IDisplayFeedback)this.m_pDisplayFeedback).MoveTo(m_pPointCatched);
                            }
                        }
                        if (this.m_pNewArcFeedback != null)
                        {
                            if (m_nArcPointCount == 2)
                            {
                                ((IDisplayFeedback)m_pNewArcFeedback).MoveTo(m_pPointCatched);
                            }
                        }
                    }
                    else
                    {
                        // During tracing, the plain rubber band follows only until a trace starts.
                        // From then on the trace feedback moves instead, and the foreground is
                        // redrawn on every move.
                        if (EditorSettingClass.Instance.IsTraceing && (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon || m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline))
                        {
                            if (this.m_pTraceFeedback == null)
                            {
                                if (this.m_pDisplayFeedback != null)
                                {
                                    ((IDisplayFeedback)this.m_pDisplayFeedback).MoveTo(m_pPointCatched);
                                }
                            }
                            if (this.m_pTraceFeedback != null)
                            {
                                ((IDisplayFeedback)this.m_pTraceFeedback).MoveTo(m_pPointCatched);
                                this.RefreshForeground(null);
                            }
                        }
                        else
                        {
                            switch (currentMethod)
                            {
                                case DisplayFeedbackMethod.esriDrawPolygon:
                                    if (this.m_pDisplayFeedback != null)
                                    {
                                        ((IDisplayFeedback)this.m_pDisplayFeedback).MoveTo(m_pPointCatched);
                                    }
                                    break;
                                case DisplayFeedbackMethod.esriDrawPolyline:
                                    if (this.m_pDisplayFeedback != null)
                                    {
                                        ((IDisplayFeedback)this.m_pDisplayFeedback).MoveTo(m_pPointCatched);
                                    }
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                { }
                // The sketch-snap marker and its tip text are updated only when sketch snapping
                // returned a point.
                if (pToPoint != null)
                    this.m_pSnappingSketchFeedback.Update(pToPoint, tips);

            }
        }       

        /// <summary>
        /// Redraws the snapping, rubber-band and trace feedback onto the given device context;
        /// trace feedback is drawn only while tracing is on.
        /// </summary>
        public override void Refresh(int hDC)
        {
            if (m_pSnappingFeedback != null)
                this.m_pSnappingFeedback.Refresh(hDC);
            if (m_pDisplayFeedback != null)
                this.m_pDisplayFeedback.Refresh(hDC);
            if (EditorSettingClass.Instance.IsTraceing&&this.m_pTraceFeedback!=null)
                ((IDisplayFeedback)this.m_pTraceFeedback).Refresh(hDC);           
        }

        /// <summary>
        /// Rebuilds the rubber band from the sketch's last part. For example, a polygon whose
        /// second part has 4 points yields 4 AddToFeedback calls. The points are read before the
        /// three End calls clear the feedback, and m_pRing becomes null when that part is not a
        /// ring. An empty geometry leaves m_pRing unchanged.
        /// </summary>
        public override void ReStartFeedback()
        {
            IPointCollection pPointCollection = null;

            int nPointCount = 0;

            if (m_pGeometry != null && !m_pGeometry.IsEmpty)
            {
                IGeometryCollection pGeometryCollection = m_pGeometry as IGeometryCollection;
                int nGeometryCount = pGeometryCollection.GeometryCount;
                if (nGeometryCount > 0)
                {
                    pPointCollection = pGeometryCollection.get_Geometry(pGeometryCollection.GeometryCount - 1) as IPointCollection;
                    m_pRing = pPointCollection as IRing;
                    nPointCount = pPointCollection.PointCount;
                }
                else
                {
                    m_pRing = null;
                }
            }

            this.EndFeedback();
            this.EndArcFeedback();
            this.EndTraceFeedback();

            if (pPointCollection != null)
            {
                for (int i = 0; i < nPointCount; i++)
                {
                    this.AddToFeedback(pPointCollection.get_Point(i));
                }
            }

            this.RefreshForeground();




        }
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
        /// A double-click finishes the whole sketch; any failure is logged and shown as an error
        /// message instead of propagating.
        /// </summary>
        public override void OnDblClick()
        {
            try
            {
                this.FinishSketch();
            }
            catch (System.Exception ex)
            {

                LogAPI.Debug(ex.Message);
                KGIS.Framework.Utils.Helper.MessageHelper.ShowError(ex.Message);
            }

        }
        #region 导航条事件    

        /// <summary>
        /// 允许完成
        /// </summary>
        /// <returns>是否允许结束绘制</returns>
        public bool CanFinishedPart
        {
            // True when the current ring, or otherwise the current path, holds at least 2 points;
            // with neither part open the answer is false.
            get
            {
                if (this.m_pRing != null)
                {
                    return (m_pRing as IPointCollection).PointCount > 1;
                }
                else if (this.m_pPath != null)
                {
                    return (m_pPath as IPointCollection).PointCount > 1;
                }
                else
                    return false;
            }
        }

        public bool CanFinishedAll
        {
            // Same test as CanFinishedPart, but with no open ring or path it falls back to the
            // whole geometry having at least 2 points.
            get
            {
                if (this.m_pRing != null)
                {
                    return (m_pRing as IPointCollection).PointCount > 1;
                }
                else if (this.m_pPath != null)
                {
                    return (m_pPath as IPointCollection).PointCount > 1;
                }
                else
                    return m_pGeometry != null && (m_pGeometry as IPointCollection).PointCount > 1;
            }
        }

        public bool CanDeleteNew
        {
            get
            {
                // Anything sketched, even an empty geometry object, can be deleted.
                return m_pGeometry != null;
            }

        }

        /// <summary>
        /// Discards both the polygon and the polyline sketch, since either may be the one in
        /// progress, and then redraws.
        /// </summary>
        public void DeleteSketch()
        {
            this.EndFeedback();
            this.DeletePolygon();
            this.DeletePolyline();
            this.RefreshForeground();
        }

        public void FinishPart()
        {
            // A part can be closed only while a rubber band is active; otherwise nothing happens.
            if (this.m_pDisplayFeedback == null)
                return;
            this.EndFeedback();
            this.EndPolygonPart();
            this.EndPolylinePart();
            this.RefreshForeground();


        }
        /// <summary>
        /// All three feedbacks end before the geometry is completed, so no rubber band remains
        /// attached to the finished sketch.
        /// </summary>
        public void FinishSketch()
        {
            this.EndFeedback();
            this.EndArcFeedback();
            this.EndTraceFeedback();
            if (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolygon)
            {
                EndPolygon();
                // A polygon is closed if open and simplified before it is stored. It goes to the
                // engine edit sketch only if it is non-empty after simplification, and OnDrawEnd
                // is raised only in that case.
                if (m_pGeometry != null && (m_pGeometry as IPointCollection).PointCount > 2)//从OnDblClick调用FinishSketch时，需要保证多边形至少3个点
                {
                    if (!(m_pGeometry as IPolygon).IsClosed)
                    {
                        (m_pGeometry as IPolygon).Close();
                    }
                    (m_pGeometry as IPolygon).SimplifyPreserveFromTo();
                    if (!m_pGeometry.IsEmpty)
                    {
                        IEngineEditSketch pEngineEditSketch = m_pEditor as IEngineEditSketch;
                        pEngineEditSketch.Geometry = m_pGeometry;
                        pEngineEditSketch.FinishSketch();
                        if (EditorSettingClass.Instance.OnDrawEnd != null)
                        {
                            EditorSettingClass.Instance.OnDrawEnd(this, m_pGeometry);
                        }
                    }

                }

            }
            else if (m_pDisplayFeedbackMethod == DisplayFeedbackMethod.esriDrawPolyline)
            {
                //插入具有吸附选项的点后，需清空Cache
                m_pPntSnapper.ClearCache();
                this.EndPolyline();
                // A polyline is simplified and reported through OnDrawEnd only; unlike a polygon
                // it is not assigned to the engine edit sketch here.
                if (m_pGeometry != null && ((m_pGeometry as IPointCollection).PointCount >= 2))//从OnDblClick调用FinishSketch时，需要保证线至少2个点
                {
                    if (!m_pGeometry.IsEmpty)
                    {
                        IPolyline pPolyline = (m_pGeometry as IPolyline);
                        pPolyline.SimplifyNetwork();
                        if (EditorSettingClass.Instance.OnDrawEnd != null)
                        {
                            EditorSettingClass.Instance.OnDrawEnd(this, m_pGeometry);
                        }
                    }
                }
            }
            // Geometry, path and ring are released and cleared whether or not anything was stored.
            // For example, a polygon with only 2 points is discarded, and the next click starts a
            // new sketch.
            ComReleaser.ReleaseCOMObject(m_pGeometry);          
            this.m_pGeometry = null;
            ComReleaser.ReleaseCOMObject(m_pPath);
            this.m_pPath = null;
            ComReleaser.ReleaseCOMObject(m_pRing);
            this.m_pRing = null;

            // The sketch geometry is deactivated and cleared so no stale sketch is drawn after the
            // foreground refresh.
            if (this.SketchGeometry != null)
            {
                SketchGeometry.Deactivate();
                this.SketchGeometry = null;
            }
            this.RefreshForeground(null);

        }
        #endregion 导航条事件        
    }
}
