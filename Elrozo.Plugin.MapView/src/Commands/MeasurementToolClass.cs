/*
 * Map tool that measures the length of a drawn line, the area of a drawn polygon, or the summed
 * area or length of features picked by dragging a rectangle, and writes each result into a
 * separate measurement window. OnClick opens that window once. The window's mode buttons call
 * ActionUpdate, which sets the mode (0 line, 1 area, 2 pick) and clears the shape of the mode
 * being left. In modes 0 and 1, OnMouseDown adds vertices to a rubber-band feedback, OnMouseMove
 * writes the live total up to the cursor, and OnDblClick ends the shape. In mode 2, OnMouseDown
 * starts an envelope feedback and OnMouseUp identifies, flashes and totals the features under it.
 * The handlers share the clicked point, the cursor point, the running length and the vertex
 * collection, which the Delete methods and Main_Closed reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Display;
using System.Windows.Forms;
using Elrozo.Plugin.MapView.Views.MeasurementUi;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils.ExtensionMethod;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;

namespace Elrozo.Plugin.MapView.Commands
{
    /// <summary>
    /// 测量工具类，继承ArcGIS的BaseTool类
    /// </summary>
    public class MeasurementToolClass : BaseTool
    {
        /// <summary>
        /// NewLineFeedback接口示例--------表示动态线
        /// </summary>
        private INewLineFeedback pNewLineFeedback;

        /// <summary>
        /// NewPolygonFeedback接口示例--------表示动态面
        /// </summary>
        private INewPolygonFeedback pNewPolygonFeedback;

        /// <summary>
        /// 启动初始化对象
        /// </summary>
        private IHookHelper m_hookHelper = null;

        /// <summary>
        /// 矩形对象
        /// </summary>
        private INewEnvelopeFeedback m_NewEnvelopeFeedback;

        /// <summary>
        /// 测量新窗体
        /// </summary>
        // Holds a WPF view: a field of the view's type would stop the class loading where there is no WPF.
        private dynamic main;

        /// <summary>
        /// 初始化起点对象
        /// </summary>
        private IPoint pPointPt = null;

        /// <summary>
        /// 初始化移动点对象
        /// </summary>
        private IPoint pMovePt = null;

        /// <summary>
        /// 总长，默认为0
        /// </summary>
        private double dToltalLength = 0.0;

        /// <summary>
        /// 定义面对象要素集
        /// </summary>
        private IPointCollection pAreaPointCol = new MultipointClass();

        /// <summary>
        /// 单位
        /// </summary>
        private string sMapUnits = "";

        /// <summary>
        /// 线段总长
        /// </summary>
        private double dSegmentLength = 0.0;

        /// <summary>
        /// 面积
        /// </summary>
        private IArea pArea;

        /// <summary>
        /// 面逻辑类
        /// </summary>
        private IPolygon pPolygon;

        private double dSumLength = 0.0;

        /// <summary>
        /// Type.Missing is passed for AddPoint's optional before and after arguments, so each point
        /// is appended to the end of the collection.
        /// </summary>
        private object missing = System.Type.Missing;

        /// <summary>
        /// 操作鼠标
        /// </summary>
        private int pMouseOperate = 0;

        private double dPolygonSegmentLength = 0.0;

        /// <summary>
        /// OnDblClick sets this flag. The next line or area value written by OnMouseMove is then
        /// forced to 0 and the flag is cleared. A mode 2 pick also clears it.
        /// </summary>
        private bool bDoubleClickMark = false;

        List<IPoint> iPoitns = new List<IPoint>();

        /// <summary>
        /// Only the caption, tooltip and cross cursor are set here; OnCreate supplies the hook
        /// helper and OnClick supplies the window.
        /// </summary>
        public MeasurementToolClass()
        {
            m_caption = "测量";
            m_toolTip = "左键点击开始测量，双击结束测量";
            m_cursor = System.Windows.Forms.Cursors.Cross;
        }

        /// <summary>
        /// 初始化测量工具
        /// </summary>
        public override void OnClick()
        {
            try
            {
                // With no hook helper from OnCreate there is no map to draw on, so the failure is
                // only reported.
                if (m_hookHelper != null)
                {
                    // A new envelope feedback is bound to the focus map's screen display on every
                    // click, even when the window is already open. Mode 2 rectangle picking draws
                    // with it.
                    m_NewEnvelopeFeedback = new NewEnvelopeFeedback();
                    m_NewEnvelopeFeedback.Display = (m_hookHelper.FocusMap as IActiveView).ScreenDisplay;
                    // The window is built only while main is unset; later clicks leave the
                    // existing one as it is.
                    if (main != null)
                        return;

                    ShowMeasurementUi();
                }
                else
                {
                    MessageHelper.Show("hookHelper获取失败");
                    return;
                }
            }
            catch (Exception e)
            {
                LogAPI.Debug("点击 测量工具 时异常，异常信息如下：");
                LogAPI.Debug(e);
                LogAPI.Debug("点击 测量工具 时异常信息结束");
            }
        }

        // The window is WPF: it is made here, so the tool's own work runs where there is no WPF.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowMeasurementUi()
        {
            Views.MeasurementUi.MeasurementUi window = new Views.MeasurementUi.MeasurementUi();
            main = window;
            window.Closed += new EventHandler(Main_Closed);
            window.Width = 300;
            window.Height = 200;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            window.Left = 240;
            window.Top = 110;
            // The window calls back through this delegate with a mode number, which is how a mode
            // change reaches ActionUpdate.
            window.ActionsUpda = new Action<int>(ActionUpdate);
            window.ShowInMainWindow(false);
        }

        /// <summary>
        /// Shows the area result's panel (or the length result's). It names WPF types, so it is a
        /// method of its own, called after the result is written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowResultGrid(bool area)
        {
            main.Grid_Area.Visibility = area ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            main.Grid_Length.Visibility = area ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        public override void OnCreate(object Hook)
        {
            try
            {
                // The helper is created only on the first OnCreate. Every handler reads the focus
                // map through it.
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = Hook;
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("初始化 测量工具 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("初始化 测量工具 时异常信息结束");
            }
        }

        public override void OnDblClick()
        {
            // The flag is raised before the mode test, so it is set in mode 2 as well.
            bDoubleClickMark = true;
            if (pMouseOperate == 0)
            {
                if (pNewLineFeedback == null)
                {
                    return;
                }

                // Ending a line stops the feedback and zeroes the running length and the points,
                // so the next click starts a new line.
                DeletePoint();
            }
            else if (pMouseOperate == 1)
            {
                if (pNewPolygonFeedback == null)
                {
                    return;
                }
                // Ending a polygon also empties the collected vertices, while the last area text
                // stays in the window until another shape is measured.
                DeletePolyg();
            }
            else if (pMouseOperate == 2)
            {

            }
        }

        public override bool Deactivate()
        {
            if (main != null)
            {
                // Closing the window raises Closed, so Main_Closed resets the line state before
                // the base deactivation runs.
                main.Close();
            }
            return base.Deactivate();
        }

        private void Main_Closed(object sender, EventArgs e)
        {
            if (main != null)
            {
                main.Closed -= new EventHandler(Main_Closed);
            }
            // Only the line-measure values and the two points are reset here. The feedbacks and
            // polygon vertices are left to DeletePoint and DeletePolyg, and main keeps its
            // reference.
            sMapUnits = "";
            dSegmentLength = 0.0;
            dToltalLength = 0.0;
            pPointPt = null;
            pMovePt = null;
        }

        /// <summary>
        /// 操作功能
        /// </summary>
        /// <param name="mode">
        /// 0:测量线
        /// 1:测量面
        /// 2：捕捉要素 </param>
        public void ActionUpdate(int mode)
        {
            try
            {
                // The mode is stored first. Each branch then clears the other mode's shape, so a
                // half-drawn line or polygon does not carry over a switch.
                pMouseOperate = mode;
                if (mode == 0)
                {
                    DeletePolyg();
                }
                else if (mode == 1)
                {
                    DeletePoint();
                }
                else if (mode == 2)
                {
                    DeletePoint();
                }
                else
                {
                    // Any other value, such as -1, returns to line mode and drops the window
                    // reference, so the next OnClick builds a new window. Both shapes are cleared.
                    pMouseOperate = 0;
                    main = null;
                    DeletePolyg();
                    DeletePoint();
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("使用测量工具期间 测量线 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("使用测量工具期间 测量线 时异常信息结束");
            }
        }

        /// <summary>
        /// 鼠标单击事件
        /// </summary>
        /// <param name="Button">更改输入状态</param>
        /// <param name="Shift">检查是否在单击（或双击）时按键</param>
        /// <param name="X">点在设备x坐标中</param>
        /// <param name="Y">点在设备y坐标中</param>
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            try
            {
                // Nothing is recorded until the window exists, and presses with button code 4 are
                // ignored.
                if (main == null || Button == 4)
                    return;


                // The screen pixel is converted to a map coordinate. pPointPt then becomes the
                // anchor from which OnMouseMove measures the next segment.
                pPointPt = (m_hookHelper.FocusMap as IActiveView).ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

                if (pMouseOperate == 0)
                {
                    // The first click starts the rubber-band line and resets the total; later
                    // clicks add a vertex.
                    if (pNewLineFeedback == null)
                    {
                        pNewLineFeedback = new NewLineFeedback();
                        pNewLineFeedback.Display = (m_hookHelper.FocusMap as IActiveView).ScreenDisplay;
                        pNewLineFeedback.Start(pPointPt);
                        dToltalLength = 0;
                    }
                    else
                    {
                        pNewLineFeedback.AddPoint(pPointPt);
                    }
                    // dSegmentLength is the distance OnMouseMove last measured from the previous
                    // click to the cursor, so it is the segment this click has just closed. For
                    // example, clicks 100 and then 50 apart give a total of 150. After DeletePoint
                    // has reset it, a line's first click adds nothing.
                    if (dSegmentLength != 0)
                    {
                        //测量长度累加
                        dToltalLength += dSegmentLength;
                        dSumLength += dSegmentLength;
                    }

                }
                else if (pMouseOperate == 1)
                {
                    // Each polygon click is drawn in the feedback and also appended to
                    // pAreaPointCol, from which OnMouseMove rebuilds the polygon.
                    if (pNewPolygonFeedback == null)
                    {
                        pNewPolygonFeedback = new NewPolygonFeedback();
                        pNewPolygonFeedback.Display = (m_hookHelper.FocusMap as IActiveView).ScreenDisplay;
                        pNewPolygonFeedback.Start(pPointPt);
                        pAreaPointCol.AddPoint(pPointPt, ref missing, ref missing);
                    }
                    else
                    {
                        pNewPolygonFeedback.AddPoint(pPointPt);
                        pAreaPointCol.AddPoint(pPointPt, ref missing, ref missing);
                    }
                    iPoitns.Add(pPointPt);
                }
                else if (pMouseOperate == 2)
                {
                    // In mode 2 the click starts the pick rectangle. OnMouseMove then stretches it
                    // and OnMouseUp stops it.
                    pPointPt = (m_hookHelper.FocusMap as IActiveView).ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                    if (m_NewEnvelopeFeedback != null)
                    {
                        m_NewEnvelopeFeedback.Start(pPointPt);
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("使用测量工具期间 鼠标点击 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("使用测量工具期间 鼠标点击 时异常信息结束");
            }
        }

        /// <summary>
        /// 清空线对象
        /// </summary>
        private void DeletePoint()
        {
            try
            {
                // Stop ends the rubber band, and a foreground refresh removes its drawing from the
                // map.
                if (pNewLineFeedback != null)
                {
                    pNewLineFeedback.Stop();
                    pNewLineFeedback = null;
                    (m_hookHelper.FocusMap as IActiveView).PartialRefresh(ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewForeground, null, null);
                }
                // The measured values are reset only while the window reference is set.
                if (main != null)
                {
                    sMapUnits = "";
                    dSegmentLength = 0.0;
                    dToltalLength = 0.0;
                    pPointPt = null;
                    pMovePt = null;
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("使用测量工具期间 清空 线对象 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("使用测量工具期间 清空 线对象 时异常信息结束");
            }
        }

        /// <summary>
        /// 清空Polygon对象
        /// </summary>
        private void DeletePolyg()
        {
            try
            {
                if (pNewPolygonFeedback != null)
                {
                    pNewPolygonFeedback.Stop();
                    pNewPolygonFeedback = null;
                    (m_hookHelper.FocusMap as IActiveView).PartialRefresh(ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewForeground, null, null);
                }
                // Unlike DeletePoint, this resets whether or not the window exists. RemovePoints
                // empties the vertex collection so the next area starts with no vertices.
                pPointPt = null;
                pMovePt = null;
                pAreaPointCol.RemovePoints(0, pAreaPointCol.PointCount);
                dPolygonSegmentLength = 0.0;
                pArea = null;
                pPolygon = null;
                sMapUnits = "";
            }
            catch (Exception ex)
            {
                LogAPI.Debug("使用测量工具期间 清空 面对象 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("使用测量工具期间 清空 面对象 时异常信息结束");
            }
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="Button">更改输入状态</param>
        /// <param name="Shift">检查是否在单击（或双击）时按键</param>
        /// <param name="X">点在设备x坐标中</param>
        /// <param name="Y">点在设备y坐标中</param>
        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            try
            {
                // The cursor is converted on every move, even when no shape is in progress.
                pMovePt = (m_hookHelper.FocusMap as IActiveView).ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

                if (pMouseOperate == 0)
                {
                    if (pNewLineFeedback == null)
                    {
                        return;
                    }

                    if (pNewLineFeedback != null)
                    {
                        pNewLineFeedback.MoveTo(pMovePt);
                    }

                    //计算距离
                    if (pPointPt != null && pNewLineFeedback != null)
                    {
                        // A two-point polyline gives the straight distance from the last click to
                        // the cursor.
                        IPointCollection pointCollection = new PolylineClass();
                        pointCollection.AddPoint(pMovePt, ref missing, ref missing);
                        pointCollection.AddPoint(pPointPt, ref missing, ref missing);
                        dSegmentLength = (pointCollection as IPolyline).Length;

                        // The live segment is added only for display and, when the window exists,
                        // is subtracted again after the text is written, so dToltalLength keeps
                        // only clicked segments. For example, a total of 120 with the cursor 30
                        // away shows 150米 and leaves 120.
                        dToltalLength += dSegmentLength;
                        //显示总长
                        if (main != null)
                        {
                            double dlength = Math.Round(dToltalLength, 6, MidpointRounding.AwayFromZero);
                            if (bDoubleClickMark)
                            {
                                dlength = 0;
                                bDoubleClickMark = false;
                            }
                            sMapUnits = "米";
                            // Values over 1000 are shown in 千米, so 1500.5 becomes 1.5005千米. Values
                            // are labelled 米 with no unit conversion.
                            if (dlength > 1000)
                            {
                                sMapUnits = "千米";
                                dlength = Math.Round((dlength / 1000).ToDouble(), 6);
                            }
                            main.Txt_Length.Text = string.Format("{0}{1}", dlength, sMapUnits);
                            dToltalLength -= dSegmentLength;
                        }
                    }
                }
                else
                {
                    // This branch serves both modes 1 and 2, so a move here also stretches the
                    // pick rectangle.
                    if (m_NewEnvelopeFeedback != null)
                    {
                        m_NewEnvelopeFeedback.MoveTo(pMovePt);
                    }
                    if (pNewPolygonFeedback == null)
                    {
                        return;
                    }

                    if (pNewPolygonFeedback != null)
                    {
                        pNewPolygonFeedback.MoveTo(pMovePt);
                    }

                    //当前移动点
                    IPointCollection pointCollection_temp = new PolygonClass();
                    pPolygon = new PolygonClass();
                    IGeometry pTempGemetry = null;

                    for (int i = 0; i <= pAreaPointCol.PointCount - 1; i++)
                    {
                        pointCollection_temp.AddPoint(pAreaPointCol.get_Point(i), ref missing, ref missing);
                    }

                    pointCollection_temp.AddPoint(pMovePt, ref missing, ref missing);

                    //计算通过两点的直线距离
                    if (pPointPt != null)
                    {
                        IPointCollection pointCollection = new PolylineClass();
                        pointCollection.AddPoint(pMovePt, ref missing, ref missing);
                        pointCollection.AddPoint(pPointPt, ref missing, ref missing);
                        dPolygonSegmentLength = (pointCollection as IPolyline).Length;
                    }

                    //计算移动点返回到起始点的决定点
                    if (pointCollection_temp.PointCount < 3)
                        return;

                    pPolygon = pointCollection_temp as IPolygon;
                    if (pPolygon != null)
                    {
                        pPolygon.Close();//闭合相应的Point, 也就是说收尾相连

                        pTempGemetry = pPolygon as IGeometry;
                        var pTempTopologicalOperator = pTempGemetry as ITopologicalOperator;
                        // Simplify makes the closed ring topologically correct before its area is
                        // read.
                        pTempTopologicalOperator.Simplify();

                        pTempGemetry.Project(m_hookHelper.FocusMap.SpatialReference);

                        pArea = pTempGemetry as IArea;

                        // The area is rounded to 3 decimals and starts out labelled 平方米.
                        double dAreaVaule = Math.Round((pArea.Area).ToDouble(), 3);
                        if (bDoubleClickMark)
                        {
                            dAreaVaule = 0;
                            bDoubleClickMark = false;
                        }
                        sMapUnits = "平方米";
                        // Over 1000000 m² gives 平方千米, over 10000 m² 公顷.
                        if (dAreaVaule > 10000 && dAreaVaule <= 1000000)
                        {
                            dAreaVaule = Math.Round((dAreaVaule / 10000).ToDouble(), 6);
                            sMapUnits = "公顷";
                        }
                        // For example, 25000 becomes 2.5公顷. 3000000 skips the hectare step and
                        // becomes 3平方千米. A hectare result is at most 100, so this test cannot
                        // convert it a second time.
                        if (dAreaVaule > 1000000)
                        {
                            dAreaVaule = Math.Round((dAreaVaule / 1000000).ToDouble(), 6);
                            sMapUnits = "平方千米";
                        }
                        main.Txt_SumArea.Text = string.Format("{0}{1}", dAreaVaule, sMapUnits);
                        pPolygon = null;
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("使用测量工具期间 调用鼠标移动事件 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("使用测量工具期间 调用鼠标移动事件 时异常信息结束");
            }
        }

        /// <summary>
        /// 获取点击点位置的图层要素的面积/长度值
        /// </summary>
        /// <param name="Button"></param>
        /// <param name="Shift"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            try
            {
                // Only mode 2 picks features; lines and areas are ended by OnDblClick instead.
                if (pMouseOperate != 2)
                {
                    return;
                }

                // Stop returns the dragged rectangle, which becomes the search shape for Identify.
                IGeometry rectangle = m_NewEnvelopeFeedback.Stop();
                // Layer order matters, because Identify stops after the first layer that returns a
                // result array.
                List<IFeatureLayer> list = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                List<IFeature> features = Identify(rectangle, list, 5);
                // With no hits, both result texts are cleared.
                if (features == null || features.Count < 1)
                {
                    main.Txt_SumArea.Text = "";
                    main.Txt_Length.Text = "";
                }
                else
                {
                    // The first feature decides whether an area or a length is shown. The rest are
                    // cast to the same type, and a mixed type throws into the catch. The picked
                    // features are summed afresh, so an earlier double click zeroes nothing here.
                    bDoubleClickMark = false;
                    pArea = (features[0].Shape) as IArea;
                    if (pArea != null)
                    {
                        // Each area is rounded to 3 decimals before it is added. The sum then goes
                        // through the same 公顷 and 平方千米 steps as OnMouseMove.
                        double dAreaVaule = Math.Round((pArea.Area).ToDouble(), 3);
                        for (int i = 1; i < features.Count; i++)
                        {
                            dAreaVaule += Math.Round((features[i].Shape as IArea).Area.ToDouble(), 3);
                        }
                        sMapUnits = "平方米";
                        if (dAreaVaule > 10000 && dAreaVaule <= 1000000)
                        {
                            dAreaVaule = Math.Round((dAreaVaule / 10000).ToDouble(), 6);
                            sMapUnits = "公顷";
                        }
                        if (dAreaVaule > 1000000)
                        {
                            dAreaVaule = Math.Round((dAreaVaule / 1000000).ToDouble(), 6);
                            sMapUnits = "平方千米";
                        }

                        main.Txt_SumArea.Text = string.Format("{0}{1}", dAreaVaule, sMapUnits);
                        ShowResultGrid(true);
                    }
                    else if (features[0].Shape is IPolyline)
                    {
                        // Only the first length is rounded to 6 decimals; the others are added as
                        // they are. A sum over 1000 is shown in 千米.
                        double dLengthValue = Math.Round(((features[0].Shape) as IPolyline).Length, 6);
                        for (int i = 1; i < features.Count; i++)
                        {
                            dLengthValue += (features[i].Shape as IPolyline).Length;
                        }
                        sMapUnits = "米";
                        if (dLengthValue > 1000)
                        {
                            sMapUnits = "千米";
                            dLengthValue = Math.Round((dLengthValue / 1000).ToDouble(), 6);
                        }
                        main.Txt_Length.Text = string.Format("{0}{1}", dLengthValue, sMapUnits);
                        ShowResultGrid(false);
                    }
                    else
                    {
                        // Shapes that are neither areas nor polylines, such as points, clear both
                        // texts.
                        main.Txt_SumArea.Text = "";
                        main.Txt_Length.Text = "";
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("使用测量工具期间 鼠标抬起 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("使用测量工具期间 鼠标抬起 时异常信息结束");
            }
            // This line is reached only in mode 2, after a pick, whether or not the pick threw;
            // the early return skips it.
            base.OnMouseUp(Button, Shift, X, Y);
        }

        /// <summary>
        /// The tool reports itself enabled at all times, whether or not a map is present.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 根据图形捕捉要素
        /// </summary>
        /// <param name="pGeo"></param>
        /// <param name="pLayers"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public List<IFeature> Identify(IGeometry pGeo, List<IFeatureLayer> pLayers, int buffer = 5)
        {
            // An empty list, not null, is returned when there is no shape or no layer list.
            List<IFeature> pEfeatureList = new List<IFeature>();
            IArray pIarray = new ESRI.ArcGIS.esriSystem.ArrayClass();
            try
            {
                if (pGeo == null || pGeo.IsEmpty || pLayers == null)
                {
                    return pEfeatureList;
                }

                // Layers that do not implement IIdentify or return no array are skipped. The loop
                // breaks after the first layer that returns an array, even an empty one, so later
                // layers are not searched.
                foreach (IFeatureLayer pLayer in pLayers)
                {
                    IIdentify pIdentify = pLayer as IIdentify;
                    if (pIdentify == null)
                    {
                        continue;
                    }
                    IArray pEnumIDObject;
                    pEnumIDObject = pIdentify.Identify(pGeo);
                    if (pEnumIDObject == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < pEnumIDObject.Count; j++)
                    {
                        // Each element is cast to IRowIdentifyObject and its row is taken as a
                        // feature. A copy of the feature's shape is kept for flashing.
                        IRowIdentifyObject idObj = (IRowIdentifyObject)pEnumIDObject.get_Element(j);
                        if (idObj == null)
                        {
                            continue;
                        }
                        IFeature Efeature = idObj.Row as IFeature;
                        pEfeatureList.Add(Efeature);
                        pIarray.Add(Efeature.ShapeCopy);
                    }
                    // Hits are flashed on the map before the list is returned.
                    if (pIarray.Count > 0)
                    {
                        FlashShapeArray(m_hookHelper, pIarray);
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("使用测量工具期间 根据图形捕捉要素 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("使用测量工具期间 根据图形捕捉要素 时异常信息结束");
                // After logging, the exception is rethrown, and OnMouseUp's catch logs it a second
                // time.
                throw ex;
            }
            return pEfeatureList;
        }

        /// <summary>
        /// 公开方法
        /// </summary>
        /// <param name="hookHelper"></param>
        /// <param name="geoArray"></param>
        public static void FlashShapeArray(IHookHelper hookHelper, IArray geoArray)
        {
            // Application.DoEvents processes pending window messages first; then every geometry in
            // the array is flashed together through the hook's actions.
            IHookActions pHookActions = hookHelper as IHookActions;
            Application.DoEvents();

            pHookActions.DoActionOnMultiple(geoArray, esriHookActions.esriHookActionsFlash);
        }
    }
}
