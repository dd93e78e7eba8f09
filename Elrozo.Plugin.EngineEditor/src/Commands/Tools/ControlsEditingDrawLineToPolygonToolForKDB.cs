/*
 * Lets the user draw a strip-shaped polygon, such as a road, by clicking points along its centre
 * or along one edge. Three parallel LineModel lines (centre, left and right) grow together, vertex
 * i on each belonging to one cross-section, with edge points offset by Scale × drawParam.Width.
 * OnCreate builds the hook helper, the editor and the default parameters; OnClick runs Init and
 * opens the parameter window; mouse and key events then add, drag, insert and delete vertices;
 * Deactivate runs Dispose. While drawing, a 100 ms timer samples image gray values across the
 * strip to estimate a width and a next centre, which F7 or the right button can click. The first
 * Enter pauses live drawing for editing and the second unions the edges and two end caps into a
 * polygon, stores it in the target layer as one edit operation and resets all state.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Maps;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.esriSystem;
using Elrozo.Plugin.EngineEditor.Common;
using Elrozo.Plugin.EngineEditor.Model;
using Elrozo.Plugin.EngineEditor.Views;
using DrawMode = Elrozo.Plugin.EngineEditor.Views.DrawMode;
using System.Collections.Generic;
using System.Linq;
using KGIS.Framework.Platform;
using KGIS.Framework.AE;
using KGIS.Framework.Utils.Helper;
using KGIS.Framework.Utils;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    /// <summary>
    ///  绘制线状物面（线物面）
    /// </summary>
    public class ControlsEditingDrawLineToPolygonToolForKDB : BaseTool
    {
        #region Forward Declarations
        #region Class Definitions
        /// <summary>
        /// The editor supplies the target layer, the edit state and the geometry type, and opens
        /// and closes the edit operation in DrawComplete. After Init it also serves as snapEnv.
        /// OnCreate and Init both create it only while it is null, so one instance lasts for the
        /// tool's lifetime.
        /// </summary>
        EngineEditorClass m_editor = null;
        /// <summary>
        /// Created once in OnCreate from the hook the framework passes; a later OnCreate keeps the
        /// first hook. All map, view and display access goes through it, and several members cast
        /// its Hook to IMapControlDefault or IMapControl2, so the hook is expected to be a map
        /// control.
        /// </summary>
        IHookHelper m_hookHelper = null;

        /// <summary>
        /// Rebuilt by Init on every OnClick and released by Dispose. While Space is held,
        /// OnMouseDown, OnMouseMove and OnMouseUp forward to it instead of drawing, so the user can
        /// pan in the middle of a strip.
        /// </summary>
        ControlsMapPanToolClass panTool = null;

        /// <summary>
        /// Points at m_editor once Init has run. OnMouseDown and OnMouseMove pass the pointer
        /// position through it before that position is used, and SnapPoint keeps the snap symbol
        /// drawn.
        /// </summary>
        IEngineSnapEnvironment snapEnv = null;

        /// <summary>
        /// Assigned from MapsManager in OnClick, so it is null until the tool is first clicked. It
        /// raises the wheel event that Platfrom_MapMouseWheel handles and turns control pixels into
        /// screen pixels for SetCursorPos.
        /// </summary>
        IMapService _MapService = null;

        /// <summary>
        /// The three parallel lines of the strip. Deleting, inserting and dragging vertices address
        /// all three lines by one shared index, so their point counts are kept equal.
        /// drawParam.DrawMode decides which line follows the mouse; the other two are placed Scale
        /// × Width across the heading.
        /// </summary>
        LineModel MiddleLine;
        LineModel LeftLine;
        LineModel RightLine;

        /// <summary>
        /// 宽度提示文本
        /// </summary>
        IElement TextElement = null;

        /// <summary>
        /// 工具是否已失活
        /// </summary>
        bool IsDeactivate = false;

        /// <summary>
        /// Set by Drawing when a Shift click starts the strip on an edge of an existing feature.
        /// While it is true and the edges hold only their start point, MovePointExe leaves those
        /// start points where the picked segment put them. Backspace, DrawComplete, Dispose and
        /// removing the last point clear it.
        /// </summary>
        bool IsContinueDraw = false;
        /// <summary>
        /// 继续画线= true 时 ，第一个点的坐标
        /// 暂时认为 继续下载绘制的宽度 与上一次绘制的线的宽度是一样的
        /// </summary>
        IPoint ContinueDrawLeftPoint = null;
        /// <summary>
        /// Together with ContinueDrawLeftPoint, the two ends of the picked feature segment; Drawing
        /// adds them as the first points of the left and right lines.
        /// </summary>
        IPoint ContinueDrawRightPoint = null;
        /// <summary>
        /// Holds the picked segment's length, the same value Drawing writes into drawParam.Width.
        /// </summary>
        double ContinueDrawLength = 0;
        /// <summary>
        /// 用于判断是否按下空格键
        /// </summary>
        bool IsSpaceDown = false;

        /// <summary>
        /// 用于判断是否按下 CTRL 键
        /// </summary>
        bool IsCtrlDown = false;

        /// <summary>
        /// 鼠标 X Y 坐标
        /// 用于考虑 到 剪切板 键盘调整地图漫游 时 无法获取 鼠标 X，Y 坐标 问题
        /// 
        /// </summary>
        System.Drawing.Point MousePoint = new System.Drawing.Point();

        /// <summary>
        /// 用于判断是否改变了宽度
        /// </summary>
        bool IsChangedWidht = false;

        /// <summary>
        /// 在自动识别矢量时，为了避免识别完以后两点的距离小于
        /// 3 个 像素称为无效点，坚定是否为连接节点
        /// </summary>
        int MinPointDistance = 30;

        /// <summary>
        /// 在自动识别矢量时，为了避免识别完以后两点的距离大于
        /// 80 个 像素称为无效点，坚定是否为连接节点
        /// </summary>
        int MaxPointDistance = 80;

        /// <summary>
        /// 设置参数用的窗体
        /// </summary>
        // Holds a WPF view: a field of the view's type would stop the class loading where there is no WPF.
        dynamic paramFrm = null;

        #region 辅助线
        /// <summary>
        /// True only while F7 handles a detected centre. MoveMapExtent auto-tracks only when this
        /// and drawParam.IsAutoTrack are both set. F8 and every OnMouseDown reset it, though a
        /// right click goes on into F7 and sets it again.
        /// </summary>
        bool IsAuto = false;
        /// <summary>
        /// OnMouseMove starts or stops the edge-pan timer only while this is true; Init sets it to
        /// false on each activation.
        /// </summary>
        bool AllowMoveMap = false;
        /// <summary>
        /// Edge-pan timer ticking every 100 ms into timer_Tick; timer_Tick stops it itself once
        /// drawing has ended.
        /// </summary>
        Timer timer = null;
        /// <summary>
        /// Distance in pixels from a view border within which the pointer counts as being at that
        /// border, for edge panning.
        /// </summary>
        int MapBorderDistance = 10;
        /// <summary>
        /// Debounce timer for image width detection. OnMouseMove and the tolerance keys restart it,
        /// and autoDistinguishTimer_Tick runs one detection and then stops it.
        /// </summary>
        Timer autoDistinguishTimer = null;
        /// <summary>
        /// Red marker elements that DrawPoint adds to the graphics container, one per point of the
        /// latest detection, and moves on later detections instead of adding new ones.
        /// </summary>
        List<IElement> PointElement = new List<IElement>();
        /// <summary>
        /// Width found by the last image detection, in map units. -1 marks a failed detection, and
        /// the next left click turns it into 10. Clicks also read it to choose the MinPointDistance
        /// and MaxPointDistance range.
        /// </summary>
        double TempWidht = 0;

        /// <summary>
        /// Predicted next centre point, set by autoDistinguishTimer_Tick, MoveMapExtent and
        /// AutoTrack from the midpoint of a detected edge pair. F7 clicks at it and then clears it;
        /// null means there is nothing to click.
        /// </summary>
        IPoint TempCenterPoint = null;
        #endregion

        /// <summary>
        /// 修正-捕捉元素上的点索引
        /// </summary>
        int SnapElementPointIndex = -1;
        /// <summary>
        /// 修正-捕捉到的线 
        /// = 0 中线
        /// = 1 左线
        /// = -1 右线
        /// </summary>
        int SnapElementPointLine = 0;
        /// <summary>
        /// 测量文本
        /// </summary>
        IElement element = null;

        /// <summary>
        /// Counts Enter presses for the current strip: 0 while drawing live, 1 once the first Enter
        /// has paused it. The second Enter saves and sets it back to 0, as Backspace does.
        /// </summary>
        int IsEnterClickNum = 0;
        /// <summary>
        /// Follows the Shift key between OnKeyDown and OnKeyUp. Drawing, DrawPointExe and the wheel
        /// handler behave differently while it is set.
        /// </summary>
        bool IsShiftDown = false;

        #endregion Class Definitions
        /// <summary>
        /// Re-entrancy flag for OnMouseMove; its finally block clears it.
        /// </summary>
        bool isRunning = false;
        #endregion Forward Declarations

        /// <summary>
        /// Win32 call that moves the system cursor to screen coordinates. MoveMapExtent and
        /// AutoTrack put the cursor on the predicted centre with it, after converting control
        /// pixels through PointToScreen.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32", EntryPoint = "SetCursorPos")]
        public static extern void SetCursorPos(int x, int y);

        #region 属性
        /// <summary>
        /// true 已经被激活过
        /// </summary>
        bool _IsDrawing = false;
        /// <summary>
        /// Last position that snapped, and whether the most recent SnapPoint call snapped. When a
        /// Shift click starts a strip, Drawing identifies features at m_SnapPoint.
        /// </summary>
        IPoint m_SnapPoint = null;
        bool m_isHasSnap = false;

        /// <summary>
        /// Set by DrawPointExe through GetSubCurve: StartLine when the second centre point is
        /// placed, EndLine on a Shift click that finds a boundary at the new point. Either stays
        /// null when no sub-curve can be cut.
        /// </summary>
        private IPolyline StartLine = null;
        private IPolyline EndLine = null;


        /// <summary>
        /// Node-density checker built from the hook helper in OnCreate, or lazily in DrawComplete.
        /// DrawComplete passes the finished polygon through its Verification method before storing
        /// it.
        /// </summary>
        public VerificationOfFeatureNodeDensity density { get; set; }

        /// <summary>
        /// true 已经被激活过
        /// </summary>
        bool IsDrawing
        {
            get
            {
                return _IsDrawing;
            }
            set
            {
                // While drawing, map wheel zoom and arrow-key scrolling are switched off so those
                // inputs can drive width, tolerance and editing.
                _IsDrawing = value;
                if (_IsDrawing)
                {
                    (m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = false;
                    (m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = false;
                }
                else
                {
                    (m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = true;
                    (m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = true;
                }
            }
        }

        /// <summary>
        /// 参数对象
        /// </summary>
        public DrawParam drawParam { get; set; }
        #region 设置自动跟踪点
        /// <summary>
        /// Write-only switch that passes one flag to each of the three lines that currently exists.
        /// MoveMapExtent sets it when auto tracking accepts or rejects a predicted point.
        /// </summary>
        private bool IsAutoTrackPoint
        {
            set
            {
                if (MiddleLine != null)
                {
                    MiddleLine.IsAutoTrackPoint = value;
                }
                if (LeftLine != null)
                {
                    LeftLine.IsAutoTrackPoint = value;
                }
                if (RightLine != null)
                {
                    RightLine.IsAutoTrackPoint = value;
                }
            }
        }

        #endregion
        #endregion
        #region 方法

        #region 鼠标事件前置方法
        /// <summary>
        /// 初始化方法
        /// </summary>
        private void Init()
        {
            // Init runs on every OnClick. These are WinForms timers, so their Tick handlers run on
            // the UI thread and may touch the map control and the lines directly. Dispose unhooks
            // and disposes them on deactivation, and the next Init builds new ones.
            timer = new Timer();
            timer.Interval = 100;
            timer.Tick += timer_Tick;

            autoDistinguishTimer = new Timer();
            autoDistinguishTimer.Interval = 100;
            autoDistinguishTimer.Tick += autoDistinguishTimer_Tick;

            // A fresh pan tool bound to the same hook; OnClick then calls its OnClick so it is
            // ready when Space is pressed.
            panTool = new ControlsMapPanToolClass();
            panTool.OnCreate(m_hookHelper.Hook);
            // The editor also serves as the snap environment. The wheel handler is removed before
            // being added, so repeated activations never subscribe twice.
            if (m_editor == null) m_editor = new EngineEditorClass();
            if (snapEnv == null) snapEnv = m_editor;
            AllowMoveMap = false;
            if (_MapService != null)
            {
                _MapService.MapContainerMouseWheel -= this.Platfrom_MapMouseWheel;
                _MapService.MapContainerMouseWheel += this.Platfrom_MapMouseWheel;
            }

            // Gives keyboard focus to the map control so key presses reach this tool's OnKeyDown
            // and OnKeyUp.
            KGIS.Framework.Maps.MapsManager.Instance.MapService.getAxMapControl().Focus();

            // Dispose sets the lines to null, so after a deactivation they are rebuilt here: the
            // centre line dashed at width 0.5 and the edges solid at width 1. Init is then called
            // on each line, whether or not it was just created.
            if (MiddleLine == null) MiddleLine = new LineModel(m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSDash, 0.5);
            if (LeftLine == null) LeftLine = new LineModel(m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSSolid, 1);
            if (RightLine == null) RightLine = new LineModel(m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSSolid, 1);
            MiddleLine.Init();
            LeftLine.Init();
            RightLine.Init();
            // The cross is the drawing cursor; Space switches it to a hand and releasing Space
            // brings the cross back.
            m_cursor = System.Windows.Forms.Cursors.Cross;
            IsSpaceDown = false;
            IsDeactivate = false;
            if (PointElement == null) PointElement = new List<IElement>();
        }

        /// <summary>
        /// 卸载方法
        /// </summary>
        private void Dispose()
        {
            // Reverses Init and clears the drawing state: timers stopped and disposed, the pan
            // tool deactivated and its COM object released, the wheel handler removed, and each
            // line dissolved and set to null. After this, handlers that reach the lines throw into
            // their own catch blocks and only log, until OnClick runs Init again.
            if (timer != null)
            {
                timer.Tick -= timer_Tick;
                timer.Stop();
                timer.Dispose();
            }
            if (autoDistinguishTimer != null)
            {
                autoDistinguishTimer.Tick -= autoDistinguishTimer_Tick;
                autoDistinguishTimer.Stop();
                autoDistinguishTimer.Dispose();
            }
            if (panTool != null)
            {
                panTool.Deactivate();
                ComReleaser.ReleaseCOMObject(panTool);
                panTool = null;
            }
            if (_MapService != null)
            {
                _MapService.MapContainerMouseWheel -= Platfrom_MapMouseWheel;
            }
            if (MiddleLine != null)
            {
                MiddleLine.Dissvoe();
                MiddleLine = null;
            }
            if (LeftLine != null)
            {
                LeftLine.Dissvoe();
                LeftLine = null;
            }
            if (RightLine != null)
            {
                RightLine.Dissvoe();
                RightLine = null;
            }
            // Through the IsDrawing setter this turns the map control's wheel zoom and arrow-key
            // scrolling back on.
            IsDrawing = false;
            IsContinueDraw = false;
            IsDeactivate = true;
            // m_checked false shows the tool as no longer checked.
            m_checked = false;
            if (PointElement != null) PointElement.Clear();
        }
        #endregion

        #region override BaseTool相关方法

        /// <summary>
        /// OnCreate
        /// </summary>
        /// <param name="hook"></param>
        public override void OnCreate(object hook)
        {
            // OnCreate prepares only what does not need the map service: the hook helper, the
            // editor, default drawing parameters and the density checker. Each is created only
            // while still null, so a second call changes nothing. Failures are logged and not
            // rethrown, which can leave the tool half set up.
            try
            {
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = hook;
                }
                if (m_editor == null) m_editor = new EngineEditorClass();
                // 初始化配置文件
                if (drawParam == null)
                {
                    // Defaults used when no parameters were supplied: the mouse traces the centre
                    // line, the strip is 10 map units wide, the detection tolerance is 0.2, and
                    // new features get a DLBM value in the code-name form that DrawFeature splits
                    // at the hyphen.
                    drawParam = new DrawParam();
                    drawParam.DrawMode = DrawMode.LeftAndRight;
                    drawParam.Width = 10;
                    drawParam.ToloranceScale = 0.2;
                    drawParam.DLBM = "1003-公路用地";
                }
                if (density == null)
                {
                    density = new VerificationOfFeatureNodeDensity(m_hookHelper);
                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("初始化 画线物面（线状地物面）工具 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("初始化 画线物面（线状地物面）工具 时异常信息结束");
            }
        }

        /// <summary>
        /// OnClick
        /// </summary>
        public override void OnClick()
        {
            // The order matters here. The map service must be fetched before Init, because Init
            // subscribes to its wheel event, and Init must run before panTool.OnClick, because
            // Init creates the pan tool. Any failure is logged and shown to the user.
            try
            {
                _MapService = MapsManager.Instance.MapService;

                Init();
                panTool.OnClick();
                base.OnClick();

                // 弹出查看窗体或置于程序最前面
                if (paramFrm != null)
                {
                    // An open window is closed first. paramFrm_Closed clears paramFrm when the
                    // window raises Closed, and a new window is opened below only when paramFrm is
                    // null.
                    paramFrm.Close();
                }
                if (paramFrm == null)
                {
                    try
                    {
                        ShowParamFrm();
                    }
                    catch (Exception exp)
                    {
                        // Without WPF (Mono) there is no window: the tool draws with drawParam.
                        KGIS.Framework.Utils.LogAPI.Debug(exp);
                    }
                }
                base.OnClick();
                // m_checked marks the tool as the checked command.
                m_checked = true;
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("初始化 画线物面（线状地物面）工具 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("初始化 画线物面（线状地物面）工具 时异常信息结束");
                MessageHelper.ShowError(exp.Message);
            }
        }

        // The parameter window is WPF, so it is made apart from OnClick.
        private void ShowParamFrm()
        {
            // paramFrm is set before Show so that paramFrm_Closed and Deactivate can find the
            // window. It opens at a fixed screen position, stays above other windows and has no
            // taskbar entry.
            FrmDrawDoublePolyline frm = new FrmDrawDoublePolyline(drawParam, 0);
            paramFrm = frm;
            frm.SetParam(true, true);
            frm.Closed += paramFrm_Closed;
            frm.Title = "画线物面";
            frm.Topmost = true;
            frm.ShowInTaskbar = false;
            frm.Top = 175;
            frm.Left = 235;
            frm.Show();
        }

        /// <summary>
        /// 漫游工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Pans the view in small steps while the pointer rests near a border. The pixel of the
            // extent's lower-right corner gives the view's width and height in pixels. The
            // extent's centre is turned into pixels so the step can be taken in screen space and
            // turned back into map units.
            try
            {
                IEnvelope envelope = m_hookHelper.ActiveView.Extent;
                int tMidX = 0;
                int tMidY = 0;
                int maxXImg = 0;
                int maxYImg = 0;
                m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(new PointClass { X = envelope.XMax, Y = envelope.YMin }, out maxXImg, out maxYImg);
                IPoint tCenter = new PointClass { X = envelope.XMin + (envelope.XMax - envelope.XMin) / 2, Y = envelope.YMin + (envelope.YMax - envelope.YMin) / 2 };
                m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(tCenter, out tMidX, out tMidY);
                bool isOK = false;

                // The extent is read before this check, but the timer stops itself as soon as
                // drawing ends. Panning therefore never outlives a drawing session.
                if (!IsDrawing)
                {
                    this.timer.Stop();
                    return;
                }

                // Edge panning shifts the view centre by 5 pixels toward each border that the
                // mouse is within MapBorderDistance of. Example: near the top-left corner, both X
                // and Y move by -5.
                if (this.MousePoint.X < this.MapBorderDistance)
                {
                    isOK = true;
                    tMidX -= 5;
                }
                if (this.MousePoint.Y < this.MapBorderDistance)
                {
                    isOK = true;
                    tMidY -= 5;
                }
                if (Math.Abs((maxXImg - this.MousePoint.X)) < this.MapBorderDistance)
                {
                    isOK = true;
                    tMidX += 5;
                }
                if (Math.Abs((maxYImg - this.MousePoint.Y)) < this.MapBorderDistance)
                {
                    isOK = true;
                    tMidY += 5;
                }

                if (isOK)
                {
                    // The shifted centre pixel is converted back to map units and CenterAt scrolls
                    // the view; the next tick repeats this while the pointer stays near the
                    // border.
                    tCenter = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(tMidX, tMidY);
                    (m_hookHelper.Hook as IMapControl2).CenterAt(tCenter);
                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 鼠标距离地图边界一定距离时，开始漫游 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 鼠标距离地图边界一定距离时，开始漫游 时异常信息结束");
            }
        }

        /// <summary>
        /// 绘制框体关闭时事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void paramFrm_Closed(object sender, EventArgs e)
        {
            // Unhooks the handler and drops the reference, so the next OnClick opens a new window.
            if (paramFrm != null)
            {
                paramFrm.Closed -= new EventHandler(paramFrm_Closed);
            }
            paramFrm = null;
        }
        /// <summary>
        /// 是否激活
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // The tool is enabled only when a project with a database path is open and the
                // editor is editing a polygon target layer; m_editor is read, so OnCreate must
                // have run. Example: editing a line layer, or not editing at all, returns false.
                if (MapsManager.Instance == null) return false;
                var ProjInfo = MapsManager.Instance.CurrProjectInfo as Elrozo.PluginServiceInterface.ProjectInfo;
                if (ProjInfo == null)
                {
                    return false;
                }
                if (string.IsNullOrWhiteSpace(ProjInfo.GetProjDBPath()))
                {
                    return false;
                }
                var tLayer = m_editor.TargetLayer;
                if (m_editor.EditState == esriEngineEditState.esriEngineStateEditing && tLayer != null
                    && (tLayer as IFeatureLayer).FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region override BaseCommand相关方法

        /// <summary>
        /// 按键按下
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="Shift"></param>
        public override void OnKeyDown(int keyCode, int Shift)
        {
            // Every key press, handled or not, turns off wheel zoom and arrow-key scrolling. Key
            // events carry no coordinates, so tPoint is the map position of the last stored
            // MousePoint.
            try
            {
                (m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = false;
                (m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = false;
                IPoint tPoint = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(this.MousePoint.X, this.MousePoint.Y);

                // Records the pressed key so the wheel handler can test for Ctrl; OnKeyUp sets it
                // back to -1.
                Platform.Instance.SetCurrentKeyDown(keyCode);
                // F7 继续画
                if (keyCode == (int)Keys.F7)
                {
                    //自动捕捉画线
                    try
                    {
                        // Without a detected centre or width, F7 behaves like F8, a plain click at
                        // the cursor.
                        if (TempCenterPoint == null || TempWidht <= 0)
                        {
                            OnKeyDown((int)Keys.F8, Shift);
                            return;
                        }
                        IsAuto = true;
                        // When the first segment has not been placed and the user has not changed
                        // the width by hand, the detected width is applied and the preview
                        // refreshed before clicking.
                        if (TempWidht > 0 && MiddleLine.Line.PointCount == 1 && !IsChangedWidht)
                        {
                            drawParam.Width = TempWidht;
                            // A synthetic move at the stored mouse position redraws the rubber
                            // band with the detected width before the click is made.
                            OnMouseMove(1, Shift, this.MousePoint.X, this.MousePoint.Y);
                        }
                        drawParam.Width = TempWidht;
                        int tMouseX = -1;
                        int tMouseY = -1;
                        int tMpMouseX = -1;
                        int tMpMouseY = -1;
                        // The -1 values mean "not converted". With an empty centre line tMouseX
                        // stays -1, so no click is made and only TempCenterPoint is cleared.
                        if (MiddleLine.Line.PointCount > 0)
                        {
                            m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1], out tMouseX, out tMouseY);
                        }
                        m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(TempCenterPoint, out tMpMouseX, out tMpMouseY);
                        if (tMpMouseX != -1 && tMpMouseY != -1 && tMouseX != -1 && tMouseY != -1)
                        {
                            IPolyline tPolyline = new PolylineClass();
                            tPolyline.FromPoint = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1];
                            tPolyline.ToPoint = TempCenterPoint;
                            // If the detected centre is within 3 map units of the last vertex, the
                            // last vertex is removed first. The click then replaces it instead of
                            // being rejected by the 3 m minimum.
                            if (tPolyline.Length < 3)
                            {
                                OnKeyDown((int)Keys.F9, 0);
                            }
                            // LeftClick places a point just as a left mouse click would, but at
                            // the pixel of the detected centre and without snapping. Through
                            // MoveMapExtent it may then predict the next centre and, with
                            // auto-track on, chain into further F7 clicks.
                            LeftClick(tMpMouseX, tMpMouseY);
                            m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1], out tMpMouseX, out tMpMouseY);
                        }
                        // Clearing the prediction keeps F7 from clicking the same point twice; the
                        // next detection tick sets a new one.
                        TempCenterPoint = null;
                    }
                    catch (Exception exp)
                    {
                        KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 键盘按下 F7 时异常，异常信息如下：");
                        KGIS.Framework.Utils.LogAPI.Debug(exp);
                        KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 键盘按下 F7 时异常信息结束");
                    }

                }
                // F8 临时手动捕捉
                else if (keyCode == (int)Keys.F8)
                {
                    try
                    {

                        // F8 is a plain click at the stored mouse position, so auto tracking is
                        // switched off for it.
                        IsAuto = false;
                        // 修正临时点
                        int tMouseX = -1;
                        int tMouseY = -1;
                        if (MiddleLine.Line.PointCount > 0)
                        {
                            m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1], out tMouseX, out tMouseY);
                        }
                        // If the cursor is within 30 pixels of the last vertex on both axes, that
                        // vertex is dropped first. The new click then replaces it.
                        if (tMouseX != -1 && tMouseY != -1 && Math.Abs(MousePoint.X - tMouseX) < 30 && Math.Abs(MousePoint.Y - tMouseY) < 30)
                        {
                            // Example: the last vertex is at pixel (200, 150) and the cursor at
                            // (215, 170). Both differences are under 30, so F9 removes the vertex
                            // and the click at (215, 170) takes its place.
                            OnKeyDown((int)Keys.F9, 0);
                        }

                        LeftClick(MousePoint.X, MousePoint.Y);
                        
                    }
                    catch (Exception exp)
                    {
                        KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 键盘按下 F8 时异常，异常信息如下：");
                        KGIS.Framework.Utils.LogAPI.Debug(exp);
                        KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 键盘按下 F8 时异常信息结束");
                    }
                }
                //  F9 结束 ESC 27
                else if (keyCode == (int)Keys.F9 || keyCode == (int)Keys.Escape)
                {
                    try
                    {

                        // After the first Enter the drawing stops being live. Then F9 or Esc
                        // deletes the vertex nearest the cursor from all three lines, but only
                        // when that vertex is on the centre line.
                        if (MiddleLine.Line.PointCount > 0 && !IsDrawing)
                        {
                            // Picking and deleting happen in one press when the nearest vertex is
                            // on the centre line. If the nearest vertex lies on an edge line,
                            // nothing is deleted and the pick stays set, so the next mouse move
                            // drags that edge vertex instead.
                            if (SnapElementPointIndex == -1)
                            {
                                SnapElementPointIndex = SnapElement(tPoint, out SnapElementPointLine);
                            }
                            if (SnapElementPointIndex != -1 && SnapElementPointLine == 0)
                            {
                                // The same index is removed from all three lines so vertex i still
                                // matches across them; RefreshPoint is then called on each line
                                // with that index.
                                MiddleLine.Line.RemovePoints(SnapElementPointIndex, 1);
                                LeftLine.Line.RemovePoints(SnapElementPointIndex, 1);
                                RightLine.Line.RemovePoints(SnapElementPointIndex, 1);
                                MiddleLine.RefreshPoint(SnapElementPointIndex);
                                LeftLine.RefreshPoint(SnapElementPointIndex);
                                RightLine.RefreshPoint(SnapElementPointIndex);
                                SnapElementPointIndex = -1;
                                // int.MaxValue matches none of the line codes 0, 1 and -1. Later
                                // edit branches therefore do nothing until a new pick sets it.
                                SnapElementPointLine = int.MaxValue;
                            }
                        }
                        else
                        {
                            // While drawing live, F9 or Esc removes the last point of each line,
                            // undoing one click. Removing the only point ends the drawing.
                            IPointCollection tNullPoints = new PolylineClass();
                            // Each line is trimmed on its own: above one point the last is
                            // removed, and removing a line's only point also stops its rubber
                            // band.
                            if (LeftLine.Line.PointCount > 1)
                            {
                                LeftLine.Line.RemovePoints(LeftLine.Line.PointCount - 1, 1);
                                tNullPoints.AddPoint(LeftLine.Line.Point[LeftLine.Line.PointCount - 1]);
                            }
                            else if (LeftLine.Line.PointCount == 1)
                            {
                                LeftLine.Line.RemovePoints(LeftLine.Line.PointCount - 1, 1);
                                LeftLine.FollowLine.Stop();
                            }
                            if (RightLine.Line.PointCount > 1)
                            {
                                RightLine.Line.RemovePoints(RightLine.Line.PointCount - 1, 1);
                                tNullPoints.AddPoint(RightLine.Line.Point[RightLine.Line.PointCount - 1]);
                            }
                            else if (RightLine.Line.PointCount == 1)
                            {
                                RightLine.Line.RemovePoints(RightLine.Line.PointCount - 1, 1);
                                RightLine.FollowLine.Stop();
                            }
                            if (MiddleLine.Line.PointCount > 1)
                            {
                                MiddleLine.Line.RemovePoints(MiddleLine.Line.PointCount - 1, 1);
                                IEnvelope tExtent = this.m_hookHelper.ActiveView.Extent;
                                IPoint tMovePoint = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1];
                                // If the new last centre point has left the view, the map is
                                // re-centred on it.
                                if (tExtent.XMax < tMovePoint.X || tExtent.XMin > tMovePoint.X
                                || tExtent.YMax < tMovePoint.Y || tExtent.YMin > tMovePoint.Y)
                                {
                                    (m_hookHelper.Hook as IMapControl2).CenterAt(tMovePoint);
                                }
                            }
                            else if (MiddleLine.Line.PointCount == 1)
                            {
                                MiddleLine.Line.RemovePoints(MiddleLine.Line.PointCount - 1, 1);
                                MiddleLine.FollowLine.Stop();
                                // The marker list is replaced and drawing ends, which gives wheel
                                // zoom back to the map through the IsDrawing setter.
                                PointElement = new List<IElement>();
                                IsDrawing = false;
                                IsContinueDraw = false;
                            }
                            // All three lines are redrawn using the left line's count, which
                            // assumes the counts match.
                            LeftLine.DrawLine(LeftLine.Line.PointCount);
                            RightLine.DrawLine(LeftLine.Line.PointCount);
                            MiddleLine.DrawLine(LeftLine.Line.PointCount);

                            // A synthetic move at the stored mouse position redraws the rubber
                            // band from the new last vertex.
                            OnMouseMove(1, Shift, this.MousePoint.X, this.MousePoint.Y);
                        }
                    }
                    catch (Exception exp)
                    {
                        KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 键盘按下 F9||ESC 时异常，异常信息如下：");
                        KGIS.Framework.Utils.LogAPI.Debug(exp);
                        KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 键盘按下 F9||ESC 时异常信息结束");
                    }
                }
                // Back
                else if (keyCode == (int)Keys.Back)
                {
                    // Backspace discards the whole strip without saving: each line is Reset, the
                    // Enter count goes back to 0 and drawing stops.
                    MiddleLine.Reset();
                    LeftLine.Reset();
                    RightLine.Reset();
                    PointElement = new List<IElement>();
                    IsDrawing = false;
                    IsContinueDraw = false;
                    IsEnterClickNum = 0;
                }
                // Space
                else if (keyCode == (int)Keys.Space)
                {
                    // base.Deactivate runs only on the first Space event, since a held key can
                    // repeat key-down events. IsSpaceDown then routes mouse events to panTool.
                    if (!IsSpaceDown)
                    {
                        // Holding Space lends the mouse to the pan tool. OnKeyUp switches the tool
                        // back.
                        base.Deactivate();
                        IsSpaceDown = true;
                    }
                    m_cursor = System.Windows.Forms.Cursors.Hand;
                }
                else if (keyCode == (int)Keys.D9)
                {
                    // Key 9 lowers the detection tolerance in 0.05 steps and key 0 raises it. The
                    // value stays within 0.05 to 0.5, and detection re-runs after each change.
                    if (drawParam.ToloranceScale > 0.05)
                    {

                        // Restarting the timer makes detection run again 100 ms later with the new
                        // tolerance. Example: 0.2 becomes 0.15. When the value is already at or
                        // below 0.05 it is held at 0.05, and detection is not restarted.
                        drawParam.ToloranceScale -= 0.05;
                        autoDistinguishTimer.Stop();
                        autoDistinguishTimer.Start();
                    }
                    else
                    {
                        drawParam.ToloranceScale = 0.05;
                    }
                }
                else if (keyCode == (int)Keys.D0)
                {
                    if (drawParam.ToloranceScale < 0.5)
                    {
                        // Example: 0.2 becomes 0.25. At or above 0.5 the value is held at 0.5;
                        // detection is restarted in both cases.
                        drawParam.ToloranceScale += 0.05;
                        autoDistinguishTimer.Stop();
                        autoDistinguishTimer.Start();
                    }
                    else
                    {
                        drawParam.ToloranceScale = 0.5;
                        autoDistinguishTimer.Stop();
                        autoDistinguishTimer.Start();
                    }

                }
                // Crtl
                else if (keyCode == (int)Keys.ControlKey)
                {
                    if (!IsCtrlDown)
                    {
                        (m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = false;
                        (m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = false;
                        // While Ctrl is held, a label at the cursor shows the current width; the
                        // wheel handler updates it and OnKeyUp removes it. The IsCtrlDown check
                        // keeps key repeat from adding it again.
                        DrawTextElement(tPoint, ref TextElement);
                        IsCtrlDown = true;
                    }
                }
                // Shift
                else if (keyCode == (int)Keys.ShiftKey)
                {
                    IsShiftDown = true;
                }
                // Enter
                else if (keyCode == (int)Keys.Enter)
                {
                    // Enter needs at least two centre points; with fewer it does nothing.
                    if (MiddleLine.Line.PointCount > 1)
                    {
                        // The first Enter pauses live drawing so vertices can be picked and
                        // edited. The second Enter saves the polygon.
                        if (IsEnterClickNum == 0)
                        {
                            IsEnterClickNum++;
                            IsDrawing = false;
                        }
                        else if (IsEnterClickNum == 1)
                        {
                            // DrawComplete resets the lines and drawing flags itself; the vertex
                            // pick and the continue flag are cleared here so the next strip starts
                            // clean.
                            DrawComplete();
                            IsEnterClickNum = 0;
                            SnapElementPointIndex = -1;
                            SnapElementPointLine = 0;
                            IsContinueDraw = false;
                        }
                    }
                }
                // Insert
                else if (keyCode == (int)Keys.Insert)
                {
                    // Insert works only when no vertex is currently picked. It uses the
                    // one-argument SnapElement, which has no distance limit, so it finds the
                    // nearest centre vertex however far away the cursor is.
                    if (SnapElementPointIndex == -1)
                    {
                        // 获取目标点的坐标位置
                        SnapElementPointIndex = SnapElement(tPoint);
                        // This needs at least two centre points, otherwise the index throws and
                        // the outer catch swallows the key. The side of the nearest vertex is
                        // chosen by comparing signs of the first segment's angle and the
                        // vertex-to-cursor angle.
                        double TempAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[0], MiddleLine.Line.Point[1]);
                        if (SnapElementPointIndex != -1)
                        {
                            IPoint tSnapPoint = MiddleLine.Line.Point[SnapElementPointIndex];
                            double nextTempAngle = GeometryOperations.getAngle(tSnapPoint, tPoint);
                            if ((TempAngle > 0 && nextTempAngle > 0) || (TempAngle < 0 && nextTempAngle < 0))
                            {
                                // Example: the first segment's angle is positive and the cursor's
                                // angle from the nearest vertex is positive too. The new point
                                // then goes after that vertex instead of before it.
                                SnapElementPointIndex += 1;
                            }
                            IPointCollection tNullPoints = new PolylineClass();
                            tNullPoints.AddPoint(tPoint);
                            // The same cursor point goes into all three lines at the same index,
                            // so the vertex counts stay aligned. The edge vertex lands on the
                            // cursor rather than at an offset.
                            MiddleLine.Line.InsertPointCollection(SnapElementPointIndex, tNullPoints);
                            LeftLine.Line.InsertPointCollection(SnapElementPointIndex, tNullPoints);
                            RightLine.Line.InsertPointCollection(SnapElementPointIndex, tNullPoints);
                            // The pick stays on the inserted index with line code 0. When not
                            // drawing live, the next mouse move drags the new vertex and the next
                            // left click fixes it.
                            SnapElementPointLine = 0;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 键盘按下 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 键盘按下 时异常信息结束");
            }

        }

        /// <summary>
        /// 按键抬起
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="Shift"></param>
        public override void OnKeyUp(int keyCode, int Shift)
        {
            // Undoes the temporary modes set in OnKeyDown. Releasing Space refreshes the view and
            // re-activates this tool through base.OnClick. Releasing Ctrl removes the width label
            // and turns wheel zoom and arrow scrolling back on, even during drawing, until the
            // next key press turns them off again.
            Platform.Instance.SetCurrentKeyDown(-1);
            base.OnKeyUp(keyCode, Shift);
            if (keyCode == (int)Keys.Space)
            {
                if (IsSpaceDown)
                {
                    m_hookHelper.ActiveView.Refresh();
                    base.OnClick();
                    IsSpaceDown = false;
                    m_cursor = System.Windows.Forms.Cursors.Cross;
                }
            }
            if (keyCode == (int)Keys.ControlKey)
            {
                (m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = true;
                (m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = true;
                DelElement(ref TextElement);
                IsCtrlDown = false;
            }
            if (keyCode == (int)Keys.ShiftKey)
            {
                IsShiftDown = false;
            }
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="Button"></param>
        /// <param name="Shift"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            try
            {
                // A mouse click clears IsAuto; a right click then goes into F7, which sets it
                // again.
                IsAuto = false;
                if (IsSpaceDown)
                {
                    base.Deactivate();
                    panTool.OnMouseDown(1, Shift, X, Y);
                    return;
                }
                // 鼠标左键
                if (Button == 1)
                {
                    // 点击位置point
                    IPoint tPoint = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                    // 自动捕捉id
                    if (snapEnv != null)
                    {
                        // The snap call's return value is not checked; the click goes on with
                        // tPoint as it stands after the call.
                        snapEnv.SnapPoint(tPoint);
                    }
                    // After the first Enter, clicks edit instead of adding. The first click picks
                    // the nearest vertex within 3 map units; the second moves that vertex to the
                    // click point. Example: a centre vertex is picked, and the next click moves it
                    // there and rebuilds its two edge points at ±Width/2.
                    if (MiddleLine.Line.PointCount > 0 && !IsDrawing)
                    {
                        if (SnapElementPointIndex == -1)
                        {
                            SnapElementPointIndex = SnapElement(tPoint, out SnapElementPointLine);
                        }
                        else
                        {
                            if (SnapElementPointLine == 0)
                            {
                                // 修正中线
                                MiddleLine.Line.UpdatePoint(SnapElementPointIndex, tPoint);
                                // 通过点在中线的前一个点或后一个点进行调整方向角
                                double tAngle = 0;
                                // Vertex 0 has no predecessor, so its heading is taken toward the
                                // next vertex. Any other vertex uses the heading from the previous
                                // vertex. The edges are then rebuilt at ±Width/2 from the moved
                                // centre point.
                                if (SnapElementPointIndex == 0)
                                {
                                    tAngle = GeometryOperations.getAngle(tPoint, MiddleLine.Line.Point[SnapElementPointIndex + 1]);
                                }
                                else
                                {
                                    tAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[SnapElementPointIndex - 1], tPoint);
                                }

                                // 调整边线
                                LeftLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(tPoint, drawParam.Width * 0.5, -tAngle));
                                RightLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(tPoint, drawParam.Width * -0.5, -tAngle));
                                MiddleLine.RefreshPoint(SnapElementPointIndex);
                                LeftLine.RefreshPoint(SnapElementPointIndex);
                                RightLine.RefreshPoint(SnapElementPointIndex);
                            }
                            else if (SnapElementPointLine == 1)
                            {
                                // 修正左线
                                LeftLine.Line.UpdatePoint(SnapElementPointIndex, tPoint);
                                LeftLine.RefreshPoint(SnapElementPointIndex);
                            }
                            else if (SnapElementPointLine == -1)
                            {
                                // 修正右线
                                RightLine.Line.UpdatePoint(SnapElementPointIndex, tPoint);
                                RightLine.RefreshPoint(SnapElementPointIndex);
                            }
                            // 清除元素变成的点
                            SnapElementPointIndex = -1;
                            IsDrawing = false;
                        }
                    }
                    else
                    {
                        // Below 10 the point spacing range is 15–40, and above 15 it is 30–80.
                        // Widths from 10 to 15 keep the previous range.
                        if (TempWidht < 10)
                        {
                            MinPointDistance = 15;
                            MaxPointDistance = 40;
                        }
                        else if (TempWidht > 15)
                        {
                            MinPointDistance = 30;
                            MaxPointDistance = 80;
                        }
                        if (MiddleLine.Line.PointCount > 0)
                        {
                            var lastP = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1];
                            // A click on exactly the last point, or within 3 map units of it, is
                            // ignored. Zero-length segments would give NaN headings.
                            if (lastP.X == tPoint.X && lastP.Y == tPoint.Y)
                            {
                                return;
                            }
                            //此处判断和上一个结束判断条件，不能少于3米
                            IPolyline p1 = new PolylineClass();
                            p1.FromPoint = tPoint;
                            p1.ToPoint = lastP;
                            if (p1.Length < 3)
                            {
                                return;
                            }
                        }
                        // 自动配置，自动识别失败
                        if (TempWidht == -1)
                        {
                            TempWidht = 10;
                        }
                        // 绘制
                        Drawing(tPoint);
                        // If Drawing added nothing, for example after a Shift click that found no
                        // feature edge, the click ends here without panning.
                        if (MiddleLine.Line.PointCount > 0) IsDrawing = true;
                        else return;
                        // The look-ahead distance for MoveMapExtent is the last segment length
                        // rounded down to whole map units. Example: a segment of 42.7 gives 42, so
                        // the next centre is looked for 42 units further on.
                        if (MiddleLine.Line.PointCount > 1)
                        {
                            IPoint tCenterPoint1 = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 2];
                            IPoint tCenterPoint2 = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1];
                            var angle = GeometryOperations.getAngle(tCenterPoint1, tCenterPoint2);
                            IPolyline tMovePolyline = new PolylineClass();
                            tMovePolyline.FromPoint = tCenterPoint2;
                            tMovePolyline.ToPoint = tCenterPoint1;
                            //移动地图
                            MoveMapExtent(X, Y, (int)Math.Floor(tMovePolyline.Length));
                        }
                        else
                        {
                            // With only one vertex there is no heading yet. MoveMapExtent makes
                            // its prediction and pans only with two or more points, so the value
                            // 100 has no effect there.
                            MoveMapExtent(X, Y, 100);
                        }
                    }
                }
                // 鼠标右键
                else if (Button == 2)
                {
                    // The right mouse button acts exactly like F7.
                    OnKeyDown((int)Keys.F7, Shift);
                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 按下鼠标 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 按下鼠标 时异常信息结束");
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
            // The re-entrancy guard matters because OnMouseMove is also called from OnKeyDown,
            // from MoveMapExtent and indirectly through DoEvents. A nested call simply returns
            // without updating anything.
            if (isRunning) return;
            isRunning = true;
            try
            {
                // While Space is held, the pointer drives panTool. MousePoint is still updated so
                // the edge checks and the key handlers use the right position.
                if (IsSpaceDown)
                {
                    panTool.OnMouseMove(1, Shift, X, Y);
                    MousePoint.X = X;
                    MousePoint.Y = Y;
                    return;
                }

                IPoint pLocation = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

                IPoint pCurrentLocation = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                if (snapEnv != null)
                {
                    // SnapPoint runs on pCurrentLocation before that point drives the rubber band,
                    // so any snapped position it produces is what the lines follow.
                    SnapPoint(m_hookHelper.ActiveView, pCurrentLocation, snapEnv);
                }

                // Before the first vertex there is nothing to stretch, so a move only snaps.
                if (MiddleLine.Line.PointCount > 0)
                {
                    if (IsDrawing)
                    {
                        Moveing(pCurrentLocation);
                        // The rubber band is redrawn before this early return. Only the timer
                        // restart and edge-pan checks are skipped when the mouse has not actually
                        // moved.
                        if (MousePoint.X == X && MousePoint.Y == Y)
                        {
                            return;
                        }
                        else
                        {
                            MousePoint.X = X;
                            MousePoint.Y = Y;
                        }
                        // Disposing a WinForms Timer and then calling Start on it again is done
                        // here deliberately as a restart. The catch retries Start after DoEvents
                        // if that fails.
                        autoDistinguishTimer.Stop();
                        autoDistinguishTimer.Dispose();
                        try
                        {
                            autoDistinguishTimer.Start();
                        }
                        catch (System.Exception exp)
                        {
                            KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动鼠标后 正在绘制 期间 异常，异常信息如下：");
                            KGIS.Framework.Utils.LogAPI.Debug(exp);
                            KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动鼠标后 正在绘制 期间 异常信息结束");
                            Application.DoEvents();
                            autoDistinguishTimer.Start();
                        }
                        // DoEvents lets pending paint and timer messages run during rapid mouse
                        // moves. This can re-enter handlers, and the isRunning flag prevents that
                        // for OnMouseMove itself.
                        Application.DoEvents();
                        // 绘制待完成
                        if (AllowMoveMap)
                        {
                            // tMidX and tMidY receive the pixel of the extent's lower-right
                            // corner, i.e. the view's width and height in pixels, so the last two
                            // checks test the right and bottom borders.
                            IEnvelope tEnvelope = m_hookHelper.ActiveView.Extent;
                            int tMidX = 0;
                            int tMidY = 0;
                            (m_hookHelper.Hook as IMapControlDefault).FromMapPoint(new PointClass { X = tEnvelope.XMax, Y = tEnvelope.YMin }, ref tMidX, ref tMidY);

                            bool isOK = false;
                            Application.DoEvents();
                            if (X < MapBorderDistance)
                            {
                                // The isOK flag makes timer.Start run at most once per move,
                                // however many borders are near. Once no border is near, the pan
                                // timer is stopped.
                                if (!isOK)
                                {
                                    timer.Start();
                                }
                                isOK = true;
                            }
                            if (Y < MapBorderDistance)
                            {
                                if (!isOK)
                                {
                                    timer.Start();
                                }
                                isOK = true;
                            }
                            if (Math.Abs((tMidX - X)) < MapBorderDistance)
                            {
                                if (!isOK)
                                {
                                    timer.Start();
                                }
                                isOK = true;
                            }
                            if (Math.Abs((tMidY - Y)) < MapBorderDistance)
                            {
                                if (!isOK)
                                {
                                    timer.Start();
                                }
                                isOK = true;
                            }

                            if (!isOK)
                            {
                                timer.Stop();
                                isOK = false;
                            }
                        }
                    }
                    else
                    {
                        // Outside live drawing, a picked vertex follows the pointer. This is the
                        // same update as the second editing click, repeated on every move, so the
                        // user sees the result before clicking.
                        MousePoint.X = X;
                        MousePoint.Y = Y;
                        if (SnapElementPointIndex != -1)
                        {
                            if (SnapElementPointLine == 0)
                            {
                                // 修正中线
                                MiddleLine.Line.UpdatePoint(SnapElementPointIndex, pCurrentLocation);
                                // 通过点在中线的前一个点或后一个点进行调整方向角
                                double tAngle = 0;
                                if (SnapElementPointIndex == 0)
                                {
                                    tAngle = GeometryOperations.getAngle(pCurrentLocation, MiddleLine.Line.Point[SnapElementPointIndex + 1]);
                                }
                                else
                                {
                                    tAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[SnapElementPointIndex - 1], pCurrentLocation);
                                }
                                // 调整边线
                                LeftLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(pCurrentLocation, drawParam.Width * 0.5, -tAngle));
                                RightLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(pCurrentLocation, drawParam.Width * -0.5, -tAngle));
                                MiddleLine.RefreshPoint(SnapElementPointIndex);
                                LeftLine.RefreshPoint(SnapElementPointIndex);
                                RightLine.RefreshPoint(SnapElementPointIndex);
                            }
                            else if (SnapElementPointLine == 1)
                            {
                                // 修正左线
                                LeftLine.Line.UpdatePoint(SnapElementPointIndex, pCurrentLocation);
                                LeftLine.RefreshPoint(SnapElementPointIndex);
                            }
                            else if (SnapElementPointLine == -1)
                            {
                                // 修正右线
                                RightLine.Line.UpdatePoint(SnapElementPointIndex, pCurrentLocation);
                                RightLine.RefreshPoint(SnapElementPointIndex);
                            }

                            // Dragging also restarts the detection timer, which then samples at
                            // the new mouse position.
                            autoDistinguishTimer.Stop();
                            autoDistinguishTimer.Dispose();
                            try
                            {
                                autoDistinguishTimer.Start();
                            }
                            catch (Exception exp)
                            {
                                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动鼠标后 未在绘制 期间 异常，异常信息如下：");
                                KGIS.Framework.Utils.LogAPI.Debug(exp);
                                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动鼠标后 未在绘制 期间 异常信息结束");
                                Application.DoEvents();
                                autoDistinguishTimer.Start();
                            }

                        }
                    }
                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动鼠标后 异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动鼠标后 期间 异常信息结束");
            }
            finally { isRunning = false; }
        }
        /// <summary>
        /// 鼠标按键抬起
        /// </summary>
        /// <param name="Button">button:左键 = 1 or 右键 = 2 or 滚轮 = 4</param>
        /// <param name="Shift"></param>
        /// <param name="X">鼠标的横坐标</param>
        /// <param name="Y">鼠标的纵坐标</param>
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            //鼠标滚动
            if (Button == 4)
            {
            }
            else
            {
                // Button 4, the wheel, is ignored. While Space is held, the release goes to
                // panTool to finish the pan.
                if (IsSpaceDown)
                {
                    panTool.OnMouseUp(Button, Shift, X, Y);
                }
                else
                {
                    base.OnMouseUp(Button, Shift, X, Y);
                }
            }

        }

        #endregion

        #region 捕捉与完成绘制
        /// <summary>
        /// 捕捉点并绘制捕捉符号
        /// </summary>
        /// <param name="activeView">当前视图</param>
        /// <param name="inPoint">输入点</param>
        /// <param name="m_editEnvironment">捕捉环境</param>
        public void SnapPoint(IActiveView activeView, IPoint inPoint, IEngineSnapEnvironment m_editEnvironment)
        {
            if (m_isHasSnap && m_SnapPoint != null)
            {
                DrawSnapPoint(activeView, m_SnapPoint);
            }
            // The symbol is drawn without a screen cache. Drawing the previous snap point again
            // before the new one presumably erases it through the editor's snap symbol drawing
            // mode.
            m_isHasSnap = m_editEnvironment.SnapPoint(inPoint);
            if (m_isHasSnap)
            {
                // m_SnapPoint refers to the same point object the caller passed; in OnMouseMove
                // that is pCurrentLocation, a new point for each move.
                m_SnapPoint = inPoint;
                DrawSnapPoint(activeView, m_SnapPoint);
            }
        }

        /// <summary>
        /// 绘制捕捉点符号
        /// </summary>
        /// <param name="activeView">当前视图</param>
        /// <param name="point">捕捉点</param>
        private void DrawSnapPoint(IActiveView activeView, IPoint point)
        {
            // Draws straight to the window with no screen cache, using the editor's snap symbol
            // read through IEngineEditProperties. Nothing is stored in the view's graphics.
            IScreenDisplay screenDisplay = activeView.ScreenDisplay;
            screenDisplay.StartDrawing(screenDisplay.hDC, (short)esriScreenCache.esriNoScreenCache);
            IEngineEditProperties editProperties = new EngineEditorClass();
            screenDisplay.SetSymbol((ISymbol)editProperties.SnapSymbol);
            screenDisplay.DrawPoint(point);
            screenDisplay.FinishDrawing();
        }

        /// <summary>
        /// 完成绘制，由左右边线生成面要素
        /// </summary>
        public void DrawComplete()
        {
            // Reached from the second Enter, and from DrawPointExe when a Shift click finds an end
            // cap.
            try
            {
                // Both edges need at least two points. A single click leaves no area and nothing
                // is saved.
                if (LeftLine.Line.PointCount < 2 || RightLine.Line.PointCount < 2)
                {
                    return;
                }
                // Both early returns still run the finally block, so the strip is cleared even
                // when nothing is saved.
                IFeatureLayer tFeatureLayer = m_editor.TargetLayer as IFeatureLayer;
                if (tFeatureLayer == null || tFeatureLayer.FeatureClass == null)
                {
                    return;
                }
                // Everything from here to StopOperation forms one undo step named "画线物面". Any
                // exception aborts it, so no half-created feature remains.
                m_editor.StartOperation();
                // 起始端线
                IPointCollection tStartPoints = new PolylineClass();
                // The ring is assembled from start cap + left edge + right edge + end cap, unioned
                // as lines. The union makes these into connected paths before they are copied into
                // a polygon point collection.
                tStartPoints.AddPoint((LeftLine.Line as IPolyline).FromPoint);
                tStartPoints.AddPoint((RightLine.Line as IPolyline).FromPoint);
                IGeometry tStartGeo = tStartPoints as IGeometry;
                // 结束端线
                IPointCollection tEndPoints = new PolylineClass();
                tEndPoints.AddPoint((LeftLine.Line as IPolyline).ToPoint);
                tEndPoints.AddPoint((RightLine.Line as IPolyline).ToPoint);
                IGeometry tEndGeo = tEndPoints as IGeometry;
                IGeometry tLeftGeo = LeftLine.Line as IGeometry;
                IGeometry tRightGeo = RightLine.Line as IGeometry;

                ITopologicalOperator2 tUnionTopo = tStartGeo as ITopologicalOperator2;
                tUnionTopo.Simplify();
                ITopologicalOperator tItemTopo = tLeftGeo as ITopologicalOperator;
                tItemTopo.Simplify();
                // The start and end caps are two-point lines between the first, and then the last,
                // left and right points.
                tUnionTopo = tUnionTopo.Union(tLeftGeo) as ITopologicalOperator2;
                tUnionTopo.Simplify();
                tItemTopo = tRightGeo as ITopologicalOperator;
                tItemTopo.Simplify();
                tUnionTopo = tUnionTopo.Union(tRightGeo) as ITopologicalOperator2;
                tItemTopo = tEndGeo as ITopologicalOperator;
                tItemTopo.Simplify();
                IPointCollection tAllPoints = tUnionTopo.Union(tEndGeo) as IPointCollection;

                IFeatureSelection tSelection = tFeatureLayer as IFeatureSelection;
                // Clearing the selection first means only the new feature is selected once
                // DrawFeature adds it.
                tSelection.Clear();
                IPointCollection tPolygonPoints = new PolygonClass();
                // The unioned edge points are copied into a new polygon in the order the union
                // returns them, and the map's spatial reference is set before the density check.
                tPolygonPoints.AddPointCollection(tAllPoints);
                IGeometry tPolygon = tPolygonPoints as IGeometry;
                tPolygon.SpatialReference = m_hookHelper.FocusMap.SpatialReference;
                if (density == null)
                {
                    density = new VerificationOfFeatureNodeDensity(m_hookHelper);
                }
                // The node-density check may replace the geometry before storing. DrawFeature
                // skips storage if that result is empty.
                tPolygon = density.Verification(tPolygon);
                DrawFeature(tFeatureLayer.FeatureClass, tPolygon, tSelection);
                // StopOperation closes the undo step; if DrawFeature skipped an empty geometry,
                // the step holds no new feature.
                m_editor.StopOperation("画线物面");
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 执行 DrawComplete 异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 执行 DrawComplete 异常信息结束");
                m_editor.AbortOperation();
                // The user sees the exception message after the edit operation has been aborted.
                MessageHelper.ShowError(exp.Message);
            }
            finally
            {
                // The finally block resets all drawing state even on failure, and the lines are
                // re-initialised ready for the next strip. TempWidht returns to -1, so the next
                // click defaults to width 10.
                DelElement(ref element);
                PointElement = new List<IElement>();
                // Each line is dissolved and then re-initialised, so the next click starts a fresh
                // strip. The background and selection phases are then redrawn to show the stored
                // feature.
                LeftLine.Dissvoe();
                RightLine.Dissvoe();
                MiddleLine.Dissvoe();
                MiddleLine.Init();
                RightLine.Init();
                LeftLine.Init();
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewBackground, null, m_hookHelper.ActiveView.Extent);
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, m_hookHelper.ActiveView.Extent);
                TempWidht = -1;
                TempCenterPoint = null;
                IsChangedWidht = false;
                IsDrawing = false;
                IsContinueDraw = false;
            }
        }
        #endregion

        #region 载入与移动对象——核心方法

        /// <summary>
        /// DrawComplete 移动并绘制到地图
        /// </summary>
        /// <param name="pPoint">传入要移动的点</param>
        private void Moveing(IPoint pPoint, bool IsAdjustWidth = false)
        {
            // The redraw for one pointer move. OnMouseMove calls it with IsAdjustWidth false; the
            // Ctrl-wheel handler passes true so only the edges follow the new width. The scales
            // are set again on every call, so a DrawMode change in the parameter window takes
            // effect at the next move.
            try
            {
                // DrawMode decides which line follows the mouse. The others are offset by Scale ×
                // Width along the perpendicular. In LeftAndRight mode the edges sit at +0.5 and
                // -0.5 of the width from the centre. In Left mode the centre sits at -0.5 and the
                // right edge at -1 from the left edge.
                switch (drawParam.DrawMode)
                {
                    case DrawMode.Left:
                        MiddleLine.Scale = -0.5;
                        RightLine.Scale = -1;
                        // Moveing passes RightLine before MiddleLine in Left mode and LeftLine
                        // before MiddleLine in Right mode, the reverse of Drawing. Each line
                        // carries its own Scale, so the offsets come out the same either way.
                        MovePointExe(pPoint, LeftLine, RightLine, MiddleLine, IsAdjustWidth);
                        break;
                    case DrawMode.Right:
                        LeftLine.Scale = 1;
                        MiddleLine.Scale = 0.5;
                        MovePointExe(pPoint, RightLine, LeftLine, MiddleLine, IsAdjustWidth);
                        break;
                    case DrawMode.LeftAndRight:
                        RightLine.Scale = -0.5;
                        LeftLine.Scale = 0.5;
                        MovePointExe(pPoint, MiddleLine, LeftLine, RightLine, IsAdjustWidth);
                        break;
                }
                // All three lines are redrawn after every move, whichever one follows the pointer.
                LeftLine.DrawLine();
                RightLine.DrawLine();
                MiddleLine.DrawLine();
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动 时异常信息结束");
            };
        }

        /// <summary>
        /// DrawComplete 绘制到地图
        /// </summary>
        /// <param name="pPoint">传入要绘制的点</param>
        private void Drawing(IPoint pPoint)
        {
            // Adds one cross-section. A normal click, or any click after the first, goes to
            // DrawPointExe with the pointer-following line first. A Shift first click instead
            // starts the strip on an edge of an existing feature in the target layer.
            try
            {
                // 非  Shift 绘制时
                if (!IsShiftDown || MiddleLine.Line.PointCount > 0)
                {
                    switch (drawParam.DrawMode)
                    {
                        // 如果是以左线为鼠标线则设置左右偏移量
                        case DrawMode.Left:
                            MiddleLine.Scale = -0.5;
                            RightLine.Scale = -1;
                            DrawPointExe(pPoint, LeftLine, MiddleLine, RightLine);
                            break;
                        // 如果以右线为鼠标线设置左右偏移量
                        case DrawMode.Right:
                            LeftLine.Scale = 1;
                            MiddleLine.Scale = 0.5;
                            DrawPointExe(pPoint, RightLine, MiddleLine, LeftLine);
                            break;
                        // 如果以中线为鼠标线设置左右偏移量
                        case DrawMode.LeftAndRight:
                            RightLine.Scale = -0.5;
                            LeftLine.Scale = 0.5;
                            DrawPointExe(pPoint, MiddleLine, LeftLine, RightLine);
                            break;
                    }
                }
                else
                {
                    // IsContinueDraw is set before the feature search, so it stays set even when
                    // no feature is found and the method returns.
                    IsContinueDraw = true;
                    // 获取绘制时被选中的图形
                    IFeatureLayer tLayer = m_editor.TargetLayer as IFeatureLayer;
                    IIdentify indetify = tLayer as IIdentify;
                    IGeometry snapPoint = m_SnapPoint;
                    // m_SnapPoint is the last snapped position from SnapPoint. If there was no
                    // snap it may be null or stale, and in either case the identify finds nothing
                    // and the method returns.
                    IArray array = indetify.Identify(snapPoint);
                    if (array == null || array.Count <= 0)
                    {
                        return;
                    }
                    // Only the first identified feature is used.
                    IFeatureIdentifyObj feature_identify = (array.get_Element(0) as IFeatureIdentifyObj);
                    IRowIdentifyObject row_identify = feature_identify as IRowIdentifyObject;
                    IFeature feature = row_identify.Row as IFeature;
                    if (feature == null)
                    {
                        return;
                    }
                    //坐标数组
                    IPoint snap_point = m_SnapPoint;
                    //图形点的宽度，分别为左、右、上、下相对于点的宽度（单位为地图单位）
                    double tolerance = 3;
                    IHitTest feature_hittest = feature.ShapeCopy as IHitTest;
                    //命中点坐标
                    IPoint hit_point = new PointClass();
                    //命中点到图形的距离
                    double hitdist = 0.0;
                    //命中点所在图形中的组成部分
                    int hitpartindex = 0;
                    //命中点所在图形组成部分的段部分的序号
                    int hitsegmentindex = 0;
                    //是否是在图形边界上的
                    bool bhit = false;
                    esriGeometryHitPartType part_type = esriGeometryHitPartType.esriGeometryPartBoundary;

                    // HitTest looks for a boundary segment within 3 map units of the snap point;
                    // its index chooses the segment whose ends start the strip.
                    feature_hittest.HitTest(snap_point, tolerance, part_type, hit_point, ref hitdist, ref hitpartindex, ref hitsegmentindex, ref bhit);

                    ISegmentCollection segCollection = feature.ShapeCopy as ISegmentCollection;
                    if (hitsegmentindex < 0)
                    {
                        return;
                    }
                    ISegment segment = segCollection.get_Segment(hitsegmentindex);
                    //被选中图形的起始端点
                    ContinueDrawLeftPoint = segment.FromPoint;
                    ContinueDrawRightPoint = segment.ToPoint;

                    ContinueDrawLength = segment.Length;
                    // 修改参数中的宽度
                    drawParam.Width = segment.Length;
                    // 以所选边的中点作为中线起点
                    IPoint tMiddlePoint = new PointClass();
                    segment.QueryPoint(esriSegmentExtension.esriNoExtension, segment.Length / 2, false, tMiddlePoint);
                    MiddleLine.Line.AddPoint(tMiddlePoint);
                    LeftLine.Line.AddPoint(ContinueDrawLeftPoint);
                    RightLine.Line.AddPoint(ContinueDrawRightPoint);
                }
                // The redraw runs on both paths, including after DrawPointExe has finished a strip
                // through DrawComplete, when the lines have just been re-initialised.
                LeftLine.DrawLine();
                MiddleLine.DrawLine();
                RightLine.DrawLine();
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 绘制 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 绘制 时异常信息结束");
            };
        }

        /// <summary>
        /// DrawComplete 绘制要素（图层，参数对象，中心点，类型）
        /// </summary>
        /// <param name="pMainLine">主线</param>
        /// <param name="pExtLine1">次线1</param>
        /// <param name="pExtLine2">次线2</param>
        /// <param name="pAngle">角度</param>
        private void DrawPointExe(IPoint pPoint, LineModel pMainLine, LineModel pExtLine1, LineModel pExtLine2, double pAngle = -1)
        {
            try
            {
                // The main line gets the clicked point first. The edge points worked out below are
                // added at the end, so on success all three counts grow by one.
                pMainLine.Line.AddPoint(pPoint);
                // The default pAngle of -1 means "compute it from the last two main-line points".
                // A caller cannot pass a real angle of -1.
                if (pMainLine.Line.PointCount > 1 && pAngle == -1)
                {
                    // -1 使角度构成逆时针
                    pAngle = GeometryOperations.getAngle(pMainLine.Line.Point[pMainLine.Line.PointCount - 2], pMainLine.Line.Point[pMainLine.Line.PointCount - 1]);
                }
                // The first point has no heading, so its edge points are offset along angle 0.
                if (pAngle == -1) pAngle = 0;
                IPoint tLeftP, tRightP;
                // Example for LeftAndRight with width 10: the edge scales 0.5 and -0.5 put the
                // edge points 5 units to either side of the clicked centre point. In Left mode the
                // centre line and the right line sit 5 and 10 units to one side of the clicked
                // left point.
                tLeftP = GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine1.Scale, -pAngle);
                // If an offset point cannot be built, the main line keeps its new point but the
                // edges do not get one. The line counts then differ.
                if (tLeftP == null || tLeftP.IsEmpty) return;
                tRightP = GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine2.Scale, -pAngle);
                if (tRightP == null || tRightP.IsEmpty) return;
                // The first cross-section is added along angle 0 and the method returns.
                // MovePointExe turns it toward the pointer on the next move.
                if (pMainLine.Line.PointCount <= 1)
                {
                    pExtLine1.Line.AddPoint(tLeftP);
                    pExtLine2.Line.AddPoint(tRightP);
                    return;
                }
                else if (pMainLine.Line.PointCount == 2)
                {
                    // When the second centre point is placed, GeneratePolyline looks for existing
                    // boundaries at the first edge points and the first centre point. What it
                    // finds is unioned and cut between the first left and right points into
                    // StartLine.
                    IPolyline tPolyline = null;
                    IPolyline tPolyline1 = GeneratePolyline(pExtLine1.Line.Point[0]);
                    if (tPolyline1 != null && !tPolyline1.IsEmpty)
                    {
                        tPolyline = tPolyline1;
                    }
                    IPolyline tPolyline2 = GeneratePolyline(pExtLine2.Line.Point[0]);
                    IPolyline tPolyline3 = GeneratePolyline(pMainLine.Line.Point[0]);
                    if (tPolyline2 != null && !tPolyline2.IsEmpty)
                    {
                        if (tPolyline != null)
                        {
                            ITopologicalOperator sPolyline = tPolyline as ITopologicalOperator;
                            tPolyline = sPolyline.Union(tPolyline2) as IPolyline;
                        }
                        else
                        {
                            tPolyline = tPolyline2;
                        }
                    }
                    if (tPolyline3 != null && !tPolyline3.IsEmpty)
                    {
                        if (tPolyline != null)
                        {
                            ITopologicalOperator sPolyline = tPolyline as ITopologicalOperator;
                            tPolyline = sPolyline.Union(tPolyline3) as IPolyline;
                        }
                        else
                        {
                            tPolyline = tPolyline3;
                        }
                    }
                    if (tPolyline != null && !tPolyline.IsEmpty)
                    {
                        // GetSubCurve splits the polyline it is given; here that is a union built
                        // only for this call.
                        StartLine = GetSubCurve(tPolyline, pExtLine1.Line.Point[0], pExtLine2.Line.Point[0]);
                    }
                }
                // With Shift held on a later click, the new edge points are extended to the
                // nearest existing boundary at the last centre point. If an end cap is found, the
                // polygon is finished immediately.
                if (IsShiftDown)
                {
                    IPolyline tPolyline = null;
                    IPolyline tPolyline4 = GeneratePolyline(pMainLine.Line.Point[pMainLine.Line.PointCount - 1]);
                    if (tPolyline4 != null && !tPolyline4.IsEmpty)
                    {
                        tPolyline = tPolyline4;
                        // Each new edge point moves to where the ray from the previous edge point
                        // through it meets the boundary, if the ray meets it; otherwise it keeps
                        // its offset position.
                        IPoint tPoint2 = GetIntersectPoint(pExtLine1.Line.Point[pExtLine1.Line.PointCount - 1], tLeftP, tPolyline4);
                        if (tPoint2 != null && !tPoint2.IsEmpty) tLeftP = tPoint2;
                        tPoint2 = GetIntersectPoint(pExtLine2.Line.Point[pExtLine2.Line.PointCount - 1], tRightP, tPolyline4);
                        if (tPoint2 != null && !tPoint2.IsEmpty) tRightP = tPoint2;
                        EndLine = GetSubCurve(tPolyline, tLeftP, tRightP);
                    }


                }

                pExtLine1.Line.AddPoint(tLeftP);
                pExtLine2.Line.AddPoint(tRightP);
                // EndLine is not cleared, so once it is set, any later Shift click finishes the
                // drawing straight away.
                if (EndLine != null && IsShiftDown)
                {
                    // DrawComplete runs from inside DrawPointExe, so the strip is stored and reset
                    // before Drawing and the click handlers continue.
                    DrawComplete();
                }

            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 绘制新的点 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 绘制新的点 时异常信息结束");
            };
        }

        /// <summary>
        /// DrawComplete 移动现有的点（次线1，次线2，主线，中心点）
        /// </summary>
        /// <param name="pMainLine">主线（中线）</param>
        /// <param name="pExtLine1">次线1</param>
        /// <param name="pExtLine2">次线2</param>
        private void MovePointExe(IPoint pPoint, LineModel pMainLine, LineModel pExtLine1, LineModel pExtLine2, bool IsAdjustWidth = false)
        {
            // Stretches the rubber band for one pointer position. It rewrites the edge vertices
            // that belong to the last centre point and restarts each edge's FollowLine from there
            // toward the pointer-side offset; the centre line only gets a new band. No point is
            // added to any line.
            try
            {

                // The third condition repeats pExtLine1, so pExtLine2 is not checked for a point.
                // UpdatePoint on pExtLine2 below then relies on it having a point already.
                if (pMainLine.Line.PointCount >= 1 && pExtLine1.Line.PointCount >= 1 && pExtLine1.Line.PointCount >= 1)
                {
                    // 计算方向
                    var tDirectionAngle = GeometryOperations.getAngle(pMainLine.Line.Point[pMainLine.Line.PointCount - 1], pPoint);
                    // A NaN angle means the pointer is exactly on the last vertex. Nothing is
                    // moved, so the previous rubber band stays.
                    if (double.IsNaN(tDirectionAngle)) return;
                    //移动移动点
                    IPoint tLeftP = null;
                    IPoint tRightP = null;

                    // Offset points at the pointer itself. They are the ray start points when the
                    // first cross-section is corrected onto an existing boundary.
                    IPoint tLeftPTemp = GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine1.Scale, -tDirectionAngle);
                    IPoint tRightPTemp = GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine2.Scale, -tDirectionAngle);

                    //  如果是开始的第一个节点特殊判断
                    if (pMainLine.Line.PointCount == 1)
                    {
                        // On the first segment the start edge points are recomputed around vertex
                        // 0 with the current heading toward the pointer, so the start
                        // cross-section turns as the pointer moves.
                        tLeftP = GeometryOperations.GetPoint(pMainLine.Line.Point[0], drawParam.Width * pExtLine1.Scale, -tDirectionAngle);
                        tRightP = GeometryOperations.GetPoint(pMainLine.Line.Point[0], drawParam.Width * pExtLine2.Scale, -tDirectionAngle);
                        // 在这个点 捕捉到矢量
                        var selectFeatures = FeatureAPI.Identify(pMainLine.Line.Point[0], m_editor.TargetLayer);
                        // Features are looked up at the start centre point and at both start edge
                        // points, so a strip started on or beside an existing feature can attach
                        // its start to that feature's boundary.
                        selectFeatures.AddRange(FeatureAPI.Identify(pExtLine1.Line.Point[0], m_editor.TargetLayer));
                        selectFeatures.AddRange(FeatureAPI.Identify(pExtLine2.Line.Point[0], m_editor.TargetLayer));


                        if (selectFeatures != null && selectFeatures.Count > 0)
                        {
                            IPolyline tPolyline = null;
                            // 线
                            if (m_editor.GeometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline)
                            {
                                foreach (var item in selectFeatures)
                                {
                                    if (tPolyline == null)
                                    {
                                        // For line target layers the shapes themselves are unioned
                                        // and for polygon layers their boundaries, so both cases
                                        // give one polyline to correct the start points against.
                                        tPolyline = item.ShapeCopy as IPolyline;
                                    }
                                    else
                                    {
                                        ITopologicalOperator forHelp2 = tPolyline as ITopologicalOperator;
                                        forHelp2.Simplify();
                                        tPolyline = forHelp2.Union(item.ShapeCopy) as IPolyline;
                                    }
                                }
                            }
                            // 面
                            else if (m_editor.GeometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                            {
                                foreach (var item in selectFeatures)
                                {
                                    ITopologicalOperator tTopoItem = item.ShapeCopy as ITopologicalOperator;
                                    if (tPolyline == null)
                                    {
                                        tPolyline = tTopoItem.Boundary as IPolyline;
                                    }
                                    else
                                    {
                                        ITopologicalOperator forHelp2 = tPolyline as ITopologicalOperator;
                                        forHelp2.Simplify();
                                        tPolyline = forHelp2.Union(tTopoItem.Boundary) as IPolyline;
                                    }
                                }
                                // When several polygon boundaries are merged, only the part that
                                // intersects the last centre vertex is kept. When more than one
                                // part matches, the last matching part wins.
                                IGeometryCollection tMergePolyline = tPolyline as IGeometryCollection;
                                if (tMergePolyline != null)
                                {

                                    for (int i = 0; i < tMergePolyline.GeometryCount; i++)
                                    {
                                        if (FeatureAPI.IsInterSect(pMainLine.Line.Point[pMainLine.Line.PointCount - 1], tMergePolyline.Geometry[i] as IPolyline))
                                        {
                                            tPolyline = tMergePolyline.Geometry[i] as IPolyline;
                                        }
                                    }
                                }
                            }



                            if (tPolyline != null)
                            {
                                // Correction applies only when the start centre point lies on that
                                // boundary.
                                if (FeatureAPI.IsInterSect(pMainLine.Line.Point[0], tPolyline))
                                {
                                    // 矫正点到边线上
                                    ITopologicalOperator2 forHelp = tPolyline as ITopologicalOperator2;
                                    // The ray from the pointer-side offset point through the start
                                    // edge point is cut against the boundary, and the crossing
                                    // nearest the start point replaces it. Example: a boundary
                                    // crossed by that ray 1 unit beyond the start point pulls the
                                    // start point onto it.
                                    IPoint tPoint3 = GetIntersectPoint(tLeftPTemp, tLeftP, tPolyline);
                                    // During continue-drawing the start edge points come from the
                                    // picked segment ends, so boundary correction is skipped.
                                    if (tPoint3 != null && !tPoint3.IsEmpty && !IsContinueDraw) tLeftP = tPoint3;
                                    IPoint tPoint4 = GetIntersectPoint(tRightPTemp, tRightP, tPolyline);
                                    if (tPoint4 != null && !tPoint4.IsEmpty && !IsContinueDraw) tRightP = tPoint4;
                                }
                            }
                        }

                    }
                    else
                    {
                        // After the first segment, each edge's moving point is a point parallel to
                        // the previous centre segment, offset by Scale × Width, at the pointer's
                        // position.
                        tLeftP = GeometryOperations.getParallelPoint(pMainLine.Line.Point[pMainLine.Line.PointCount - 2], pMainLine.Line.Point[pMainLine.Line.PointCount - 1], pPoint, drawParam.Width * pExtLine1.Scale);
                        tRightP = GeometryOperations.getParallelPoint(pMainLine.Line.Point[pMainLine.Line.PointCount - 2], pMainLine.Line.Point[pMainLine.Line.PointCount - 1], pPoint, drawParam.Width * pExtLine2.Scale);
                    }

                    //如果不是继续下载绘制
                    if (!IsContinueDraw || pExtLine1.Line.PointCount > 1)
                    {
                        // The last edge vertex is rewritten on every move with the point computed
                        // above, and the edge's rubber band restarts from it. The vertex only
                        // stops changing once the next click adds a newer one.
                        pExtLine1.Line.UpdatePoint(pExtLine1.Line.PointCount - 1, tLeftP);
                        pExtLine1.FollowLine.Stop();
                        pExtLine1.FollowLine.Start(new PolylineClass()
                        {
                            FromPoint = tLeftP,
                            ToPoint = tLeftP
                        }, 0, tLeftP);
                    }
                    // 如果是继续绘制
                    else
                    {
                        // While a strip continues from a picked segment and has only its start
                        // point, the edges keep the segment ends, and their bands start from
                        // there.
                        pExtLine1.FollowLine.Stop();
                        pExtLine1.FollowLine.Start(new PolylineClass()
                        {
                            FromPoint = pExtLine1.Line.Point[0],
                            ToPoint = pExtLine1.Line.Point[0]
                        }, 0, pExtLine1.Line.Point[0]);
                    }

                    // The edge band ends at the pointer-side offset point, Scale × Width from the
                    // pointer across the heading.
                    pExtLine1.FollowLine.MoveTo(GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine1.Scale, -tDirectionAngle));
                    if (!IsContinueDraw || pExtLine1.Line.PointCount > 1)
                    {
                        // The index comes from pExtLine1's count. This assumes both edge lines
                        // always have the same number of points.
                        pExtLine2.Line.UpdatePoint(pExtLine1.Line.PointCount - 1, tRightP);
                        pExtLine2.FollowLine.Stop();
                        pExtLine2.FollowLine.Start(new PolylineClass()
                        {
                            FromPoint = tRightP,
                            ToPoint = tRightP
                        }, 0, tRightP);
                    }
                    else
                    {
                        pExtLine2.FollowLine.Stop();
                        pExtLine2.FollowLine.Start(new PolylineClass()
                        {
                            FromPoint = pExtLine2.Line.Point[0],
                            ToPoint = pExtLine2.Line.Point[0]
                        }, 0, pExtLine2.Line.Point[0]);
                    }
                    pExtLine2.FollowLine.MoveTo(GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine2.Scale, -tDirectionAngle));
                    // When only the width changes, the edges are redrawn but the centre rubber
                    // band is left alone.
                    if (IsAdjustWidth) return;
                    //如果不是继续下载绘制
                    if (!IsContinueDraw || pExtLine1.Line.PointCount > 1)
                    {
                        // The centre band runs from the last centre vertex, or from the first one
                        // while continuing, to the pointer.
                        pMainLine.FollowLine.Stop();
                        pMainLine.FollowLine.Start(new PolylineClass()
                        {
                            FromPoint = pMainLine.Line.Point[pMainLine.Line.PointCount - 1],
                            ToPoint = pMainLine.Line.Point[pMainLine.Line.PointCount - 1]
                        }, 0, pMainLine.Line.Point[pMainLine.Line.PointCount - 1]);
                    }
                    // 如果是继续下载绘制
                    else
                    {
                        pMainLine.FollowLine.Stop();
                        pMainLine.FollowLine.Start(new PolylineClass()
                        {
                            FromPoint = pMainLine.Line.Point[0],
                            ToPoint = pMainLine.Line.Point[0]
                        }, 0, pMainLine.Line.Point[0]);
                    }
                    pMainLine.FollowLine.MoveTo(pPoint);

                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动现有的点 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 移动现有的点 时异常信息结束");
            }
        }
        #endregion

        #region Create Polygon
        /// <summary>
        /// 截取线上两点之间的部分
        /// </summary>
        /// <param name="pLine">一根线</param>
        /// <param name="p1">第一个点</param>
        /// <param name="p2">第二个点</param>
        /// <returns></returns>
        private ESRI.ArcGIS.Geometry.IPolyline BuildLine(ESRI.ArcGIS.Geometry.IPolyline pLine, ESRI.ArcGIS.Geometry.IPoint p1, ESRI.ArcGIS.Geometry.IPoint p2)
        {
            // The two SplitAtPoint calls add vertices to pLine itself at p1 and p2, and the
            // vertices between the two returned segment indices are copied in index order. When
            // both indices are equal, the result is just the straight line from p1 to p2.
            bool splitHappened;
            int newpartindex, newsegmentindex;
            //将坐标点加载到指定的pLine中
            pLine.SplitAtPoint(p1, true, false, out splitHappened, out newpartindex, out newsegmentindex);
            int pointIndex1 = newsegmentindex;

            pLine.SplitAtPoint(p2, true, false, out splitHappened, out newpartindex, out newsegmentindex);
            int pointIndex2 = newsegmentindex;

            IPointCollection pointCol = new PolylineClass();
            IPointCollection newPointCol = new PolylineClass();
            object before = Type.Missing;

            if (pointIndex1 > pointIndex2)
            {
                int indextemp = pointIndex1;
                pointIndex1 = pointIndex2;
                pointIndex2 = indextemp;
            }
            else if (pointIndex1 == pointIndex2)
            {
                pointCol.AddPoint(p1, ref before, ref before);
                pointCol.AddPoint(p2, ref before, ref before);
                return pointCol as IPolyline;
            }

            IPointCollection oldcol = pLine as IPointCollection;

            for (int i = pointIndex1; i <= pointIndex2; i++)
            {
                pointCol.AddPoint(oldcol.Point[i], ref before, ref before);
            }
            return pointCol as IPolyline;
        }

        /// <summary>
        /// 获取点在线上距起点的距离
        /// </summary>
        /// <param name="polyLine">线</param>
        /// <param name="pnt">点</param>
        /// <returns>沿线方向的距离</returns>
        private double GetDistAlong(ESRI.ArcGIS.Geometry.IPolyline polyLine, ESRI.ArcGIS.Geometry.IPoint pnt)
        {
            // With asRatio false, QueryPointAndDistance gives the distance along the line from its
            // start to the point's nearest position, in map units; the offset from the line and
            // the side are dropped.
            IPoint nearpnt = new PointClass();
            double distAlongCurve = double.NaN;
            double distFromCurve = double.NaN;
            bool bRightSide = false;
            polyLine.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, pnt, false, nearpnt, ref distAlongCurve, ref distFromCurve, ref bRightSide);
            return distAlongCurve;
        }
        #endregion

        #region Document Drawing
        /// <summary>
        /// 将点对象绘制到地图
        /// </summary>
        /// <param name="pPoints">需要绘制的点</param>
        private void DrawPoint(IPointCollection pPoints)
        {
            // Shows the latest detection as one red 5-point marker per point of pPoints, usually
            // the left end, the centre and the right end. Empty or null input does nothing.
            try
            {
                if (pPoints == null || pPoints.PointCount == 0) return;
                IRgbColor color = new RgbColorClass();
                color.Red = 255;
                color.Green = 0;
                color.Blue = 0;
                IMarkerSymbol markerSymbol = new SimpleMarkerSymbolClass();
                markerSymbol.Color = color;
                markerSymbol.Size = 5;
                IPointCollection tPoinCollection = new PolylineClass();

                // The outline starts with the last left, centre and right points of the strip,
                // collects each marker's old position before the marker moves, and ends back at
                // the left point.
                tPoinCollection.AddPoint(LeftLine.Line.Point[LeftLine.Line.PointCount - 1]);
                tPoinCollection.AddPoint(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1]);
                tPoinCollection.AddPoint(RightLine.Line.Point[RightLine.Line.PointCount - 1]);
                IPointCollection tPolyline2 = new PolylineClass();
                tPolyline2.AddPoint(LeftLine.Line.Point[LeftLine.Line.PointCount - 1]);
                tPolyline2.AddPoint(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1]);
                tPolyline2.AddPoint(RightLine.Line.Point[RightLine.Line.PointCount - 1]);
                IElement tElement;
                for (int i = 0; i < pPoints.PointCount; i++)
                {
                    // Marker elements are created lazily and reused, one per point, so repeated
                    // detections move the markers rather than adding new ones.
                    if (PointElement.Count == i)
                    {
                        IMarkerElement tMarkerElement = new MarkerElementClass();
                        tMarkerElement.Symbol = markerSymbol;
                        PointElement.Add(tMarkerElement as IElement);
                        m_hookHelper.ActiveView.GraphicsContainer.AddElement(tMarkerElement as IElement, 0);
                    }
                    tElement = PointElement[i];

                    tPoinCollection.AddPoint(tElement.Geometry as IPoint);
                    // Setting the geometry of an element already in the graphics container
                    // relocates its marker; the graphics refresh below makes that visible.
                    tElement.Geometry = pPoints.Point[i];

                    tPolyline2.AddPoint(pPoints.Point[i]);
                }
                tPoinCollection.AddPoint(LeftLine.Line.Point[LeftLine.Line.PointCount - 1]);

                IPolyline tPolyline = tPoinCollection as IPolyline;

                // The outline through the three new points and the old marker positions is checked
                // only for non-zero length before the graphics layer is refreshed.
                if (tPolyline.Length <= 0 || tPolyline.Length.Equals(double.NaN))
                {
                    return;
                }

                ITopologicalOperator tPolyline_T = tPolyline as ITopologicalOperator;
                IGeometry tPolygon = tPolyline_T.Buffer(10);

                // The whole visible extent is refreshed in the graphics phase, not only the
                // changed area.
                m_hookHelper.ActiveView.PartialRefresh(ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewGraphics, null, m_hookHelper.ActiveView.Extent);
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 绘制点对象到地图 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 绘制点对象到地图 时异常信息结束");
            }
        }

        /// <summary>
        /// 传入地图几何对象，屏幕元素，在绘制 时 绘制文本元素
        /// </summary>
        /// <param name="geoDraw">地图几何对象</param>
        /// <param name="pElement">屏幕元素</param>
        public void DrawTextElement(IGeometry geoDraw, ref IElement pElement)
        {
            // With an existing element and a point, only the text and position change, and the
            // point is used as given. Otherwise a new cyan 12-point label is built; it is added to
            // the graphics container only when pElement was null, and then placed with the offset.
            if (pElement != null && geoDraw != null)
            {
                if (pElement is ITextElement)
                {
                    (pElement as ITextElement).Text = string.Format("当前宽度 {0} 米", drawParam.Width);
                }
                pElement.Geometry = geoDraw;
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_hookHelper.ActiveView.Extent);
            }
            else
            {
                IRgbColor color = new RgbColorClass();
                color.Red = 0;
                color.Green = 255;
                color.Blue = 255;
                ITextSymbol textSymbol = new TextSymbolClass()
                {
                    Color = color,
                    Size = 12
                };
                ITextElement textElement = new TextElementClass()
                {
                    Symbol = textSymbol,
                    ScaleText = true,
                    Text = string.Format("当前宽度 {0} 米", drawParam.Width)
                };

                // The label is placed 2 right and 1 down from the point in map units. This
                // modifies the passed point itself.
                IPoint textpoint = geoDraw as IPoint;
                textpoint.X += 2;
                textpoint.Y -= 1;
                if (pElement == null)
                {
                    pElement = textElement as IElement;
                    pElement.Geometry = textpoint;
                    m_hookHelper.ActiveView.GraphicsContainer.AddElement(pElement, 0);
                }
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_hookHelper.ActiveView.Extent);
            }
        }

        /// <summary>
        /// 删除指定的element
        /// </summary>
        /// <param name="pElement"></param>
        public void DelElement(ref IElement pElement)
        {
            // The element is removed from the graphics container and the caller's reference set to
            // null, so a field passed by ref is cleared and a second call does nothing.
            try
            {
                if (pElement != null)
                {
                    m_hookHelper.ActiveView.GraphicsContainer.DeleteElement(pElement);
                    m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_hookHelper.ActiveView.Extent);
                    pElement = null;
                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 删除指定的Element 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 删除指定的Element 时异常信息结束");
            }
        }

        /// <summary>
        /// 捕捉Element上的点并返回点的索引
        /// </summary>
        /// <param name="pPoint">鼠标点</param>
        /// <returns></returns>
        private int SnapElement(IPoint pPoint)
        {
            // Nearest centre-line vertex to pPoint by straight distance, with no distance limit;
            // on a tie the earlier vertex is kept. Example: vertices 4, 1.5 and 7 units away give
            // index 1. An empty centre line gives -1.
            int tRetValue = -1;
            try
            {
                double tArc1 = -1;
                for (int i = 0; i < MiddleLine.Line.PointCount; i++)
                {
                    // A two-point polyline's length is the straight distance between the vertex
                    // and the pointer.
                    IPolyline tPolyline = new PolylineClass();
                    tPolyline.FromPoint = MiddleLine.Line.Point[i];
                    tPolyline.ToPoint = pPoint;
                    tPolyline.SpatialReference = pPoint.SpatialReference;
                    // -1 marks "no distance yet". Real lengths are never negative, so the first
                    // vertex always seeds the minimum. On an empty line the result is -1.
                    if (tArc1 == -1)
                    {
                        tArc1 = tPolyline.Length;
                        tRetValue = i;
                    }
                    else
                    {
                        if (tArc1 > tPolyline.Length)
                        {
                            tArc1 = tPolyline.Length;
                            tRetValue = i;
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 捕捉Element上的点并返回点的索引 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 捕捉Element上的点并返回点的索引 时异常信息结束");
                return -1;
            }
            return tRetValue;
        }
        /// <summary>
        /// 捕捉Element上的点并返回点的索引
        /// </summary>
        /// <param name="pPoint">鼠标点</param>
        /// <returns>索引id</returns>
        private int SnapElement(IPoint pPoint, out int pointLine)
        {
            // Example: the nearest centre, left and right vertices are 2.0, 1.5 and 1.8 units
            // away. The centre loses to the left, and the left is not farther than the right, so
            // the left vertex is returned with pointLine 1. 1.5 is within the 3-unit limit.
            int tRetValue = -1;
            try
            {
                double tArc = -1;
                double tArc1 = -1;
                double tArcL1 = -1;
                double tArcR1 = -1;

                int tMinI1 = -1;
                int tMinI2 = -1;
                int tMinI3 = -1;
                // Three nearest-vertex searches run, one each over the centre, left and right
                // lines. The overall nearest wins. Ties between the centre and an edge go to the
                // centre.
                for (int i = 0; i < MiddleLine.Line.PointCount; i++)
                {
                    IPolyline tPolyline = new PolylineClass();
                    tPolyline.FromPoint = MiddleLine.Line.Point[i];
                    tPolyline.ToPoint = pPoint;
                    tPolyline.SpatialReference = pPoint.SpatialReference;
                    if (tArc1 == -1)
                    {
                        tArc1 = tPolyline.Length;
                        tMinI1 = i;
                    }
                    else
                    {
                        if (tArc1 > tPolyline.Length)
                        {
                            tArc1 = tPolyline.Length;
                            tMinI1 = i;
                        }
                    }
                }


                for (int i = 0; i < LeftLine.Line.PointCount; i++)
                {
                    IPolyline tPolyline = new PolylineClass();
                    tPolyline.FromPoint = LeftLine.Line.Point[i];
                    tPolyline.ToPoint = pPoint;
                    tPolyline.SpatialReference = pPoint.SpatialReference;
                    if (tArcL1 == -1)
                    {
                        tArcL1 = tPolyline.Length;
                        tMinI2 = i;
                    }
                    else
                    {
                        if (tArcL1 > tPolyline.Length)
                        {
                            tArcL1 = tPolyline.Length;
                            tMinI2 = i;
                        }
                    }
                }

                for (int i = 0; i < RightLine.Line.PointCount; i++)
                {
                    IPolyline tPolyline = new PolylineClass();
                    tPolyline.FromPoint = RightLine.Line.Point[i];
                    tPolyline.ToPoint = pPoint;
                    tPolyline.SpatialReference = pPoint.SpatialReference;
                    if (tArcR1 == -1)
                    {
                        tArcR1 = tPolyline.Length;
                        tMinI3 = i;
                    }
                    else
                    {
                        if (tArcR1 > tPolyline.Length)
                        {
                            tArcR1 = tPolyline.Length;
                            tMinI3 = i;
                        }
                    }
                }

                if (tArc1 > tArcL1)
                {
                    if (tArcL1 > tArcR1)
                    {
                        // The out value pointLine uses the codes of SnapElementPointLine: 0 for the
                        // centre, 1 for the left line and -1 for the right line.
                        pointLine = -1;
                        tArc = tArcR1;
                        tRetValue = tMinI3;

                    }
                    else
                    {
                        pointLine = 1;
                        tArc = tArcL1;
                        tRetValue = tMinI2;
                    }
                }
                else
                {
                    if (tArc1 > tArcR1)
                    {
                        pointLine = -1;
                        tArc = tArcR1;
                        tRetValue = tMinI3;
                    }
                    else
                    {
                        pointLine = 0;
                        tArc = tArc1;
                        tRetValue = tMinI1;
                    }
                }
                // A pick is rejected when the nearest vertex is more than 3 map units away.
                if (tArc > 3)
                {
                    tRetValue = -1;
                }
            }
            catch (System.Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 在捕捉Element上的点并返回点的索引 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 在捕捉Element上的点并返回点的索引 时异常信息结束");
                // The out parameter has to be set on every path, so a failure reports line code 0
                // with index -1.
                pointLine = 0;
                return -1;
            }
            return tRetValue;
        }
        /// <summary>
        /// 计算所求图形的边线要素
        /// </summary>
        /// <param name="LineCurve"></param>
        /// <param name="SplitePoint1"></param>
        /// <param name="SplitePoint2"></param>
        /// <returns></returns>
        private IPolyline GetSubCurve(IPolyline LineCurve, IPoint SplitePoint1, IPoint SplitePoint2)
        {
            // Both splits change LineCurve itself, so callers hand in geometry built for this
            // call, such as a union from GeneratePolyline.
            IPolyline repolyline = null;
            bool splitHappened;
            int newpartindex, newsegmentindex;
            // SplitAtPoint inserts vertices at both points. The segments between the two new
            // indices are copied in index order, whichever point comes first.
            LineCurve.SplitAtPoint(SplitePoint1, true, false, out splitHappened, out newpartindex, out newsegmentindex);
            int pointIndex1 = newsegmentindex;

            int pointIndex2;
            LineCurve.SplitAtPoint(SplitePoint2, true, false, out splitHappened, out newpartindex, out newsegmentindex);
            pointIndex2 = newsegmentindex;
            // A line is built only when splitHappened is set by the second split. Otherwise the result is
            // null.
            if (splitHappened)
            {
                IPolyline tPolyline = new PolylineClass();
                ISegmentCollection tOldcol = (ISegmentCollection)(LineCurve);
                ISegmentCollection tNewPointCol = (ISegmentCollection)(tPolyline);
                object before = Type.Missing;
                int tMinIndex, tMaxIndex;
                if (pointIndex1 > pointIndex2)
                {
                    tMinIndex = pointIndex2;
                    tMaxIndex = pointIndex1;
                }
                else
                {
                    tMinIndex = pointIndex1;
                    tMaxIndex = pointIndex2;
                }
                for (int i = tMinIndex; i <= tMaxIndex; i++)
                {
                    ISegment tSegment = tOldcol.Segment[i];
                    tNewPointCol.AddSegment(tSegment, ref before, ref before);
                }
                repolyline = tNewPointCol as IPolyline;
            }
            return repolyline;
        }


        /// <summary>
        /// 单起点能否构成成面
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public IPolyline GeneratePolyline(IPoint point)
        {
            // Finds the piece of an existing polygon boundary in the target layer that passes
            // through point. A null point gives null. Errors are logged and rethrown, and
            // DrawPointExe's catch then handles them.
            IPolyline retPolyLine = null;
            if (point == null) return retPolyLine;
            try
            {
                var tCurrLayers = new List<IFeatureLayer>();
                tCurrLayers.Add(m_editor.TargetLayer as IFeatureLayer);
                // Target-layer features found by Snapping with tolerance 10 around the point are
                // the candidates; each polygon's boundary is examined in turn.
                var vTempFeatures = KGIS.Framework.AE.FeatureAPI.Snapping(point, tCurrLayers, 10);
                if (vTempFeatures == null) return retPolyLine;
                foreach (IFeature item in vTempFeatures)
                {
                    var vTempGeos = KGIS.Framework.AE.FeatureAPI.PolygonToLine(item.ShapeCopy);
                    if (vTempGeos == null) continue;
                    IPolyline vTempLine = null;
                    //每个线要素挑出与端点i相交的元素
                    foreach (var vCurrGeo in vTempGeos)
                    {
                        vTempLine = vCurrGeo as IPolyline;
                        // For each boundary of a nearby polygon, the parts shared with other
                        // features are found. If the point lies on a shared part, that part is
                        // returned. Otherwise the shared parts are cut away and the remainder is
                        // tested.
                        var vSnapOtherFeatures = KGIS.Framework.AE.FeatureAPI.Snapping(vTempLine, tCurrLayers, 0.0001);
                        foreach (var subitem in vSnapOtherFeatures)
                        {
                            //去掉自身
                            if (subitem.OID == item.OID) continue;
                            var subLine = ((ITopologicalOperator)vTempLine);
                            subLine.Simplify();
                            // The 1-dimensional intersection is the part of this boundary lying on
                            // or inside the neighbour. If the point lies on it, that part is
                            // returned at once; otherwise it is cut away and the next neighbour is
                            // checked against what remains.
                            var loop = subLine.Intersect(subitem.ShapeCopy, esriGeometryDimension.esriGeometry1Dimension) as IPolyline;
                            if (FeatureAPI.IsInterSect(point, loop))
                            {
                                retPolyLine = loop;
                                return retPolyLine;
                            }
                            vTempLine = subLine.Difference(subitem.ShapeCopy) as IPolyline;
                        }
                    }
                    // After all neighbours, what is left of this boundary is kept if it passes
                    // through the point, and the first feature that yields such a piece ends the
                    // search.
                    if (FeatureAPI.IsInterSect(point, vTempLine))
                    {
                        retPolyLine = vTempLine;
                        break;
                    }
                }
                return retPolyLine;
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 执行 GeneratePolyline 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 执行 GeneratePolyline 时异常信息结束");
                throw;
            }
        }
        #endregion Move Points Execution
        /// <summary>
        /// 漫游地图窗体
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        private void MoveMapExtent(int X, int Y, int pWidth)
        {
            // After each placed point this predicts where the next centre lies, marks it, pans the
            // view if the prediction is near a side, puts the mouse there and, in auto-track mode,
            // may click it. The pixel of the extent's lower-right corner serves as the view's size
            // in pixels.
            IPoint pLocation = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

            // tMovePoint is the view's current centre; pan steps are measured from it.
            IPoint tMovePoint = new PointClass { X = m_hookHelper.ActiveView.Extent.XMax - m_hookHelper.ActiveView.Extent.Width / 2, Y = m_hookHelper.ActiveView.Extent.YMax - m_hookHelper.ActiveView.Extent.Height / 2 };
            IPoint tMaxP = new PointClass { X = m_hookHelper.ActiveView.Extent.XMax, Y = m_hookHelper.ActiveView.Extent.YMin };
            int maxXImg = 0, maxYImg = 0;
            m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(tMaxP, out maxXImg, out maxYImg);

            System.Drawing.Point maxScreenPoint = _MapService.PointToScreen(new System.Drawing.Point(maxXImg, maxYImg));
            System.Drawing.Point imgP = _MapService.PointToScreen(new System.Drawing.Point(0, 0));


            IPoint tCenter1 = pLocation;
            double tAngle = 0;
            if (MiddleLine.Line.PointCount > 1)
            {
                tAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 2], MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1]);
            }
            //计算fextent高度和宽度上的片段
            double tBufferX = m_hookHelper.ActiveView.Extent.Width / maxXImg;
            double tBufferY = m_hookHelper.ActiveView.Extent.Height / maxYImg;


            // The last centre vertex is read unconditionally, so the method expects at least one
            // vertex.
            IPoint tLineLastPoint = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1];// 记录最后一个点
            IPoint tCenter = null;
            IPoint tCenter2 = null;
            IPoint tCenter3 = null;
            IPolyline tBufferPolyline = null;
            IPolyline tBufferPolyline2 = null;
            IPolyline tBufferPolyline3 = null;

            IPolyline tMovePolyline = new PolylineClass();
            if (MiddleLine.Line.PointCount > 1)
            {
                double tDisPreLeft = 0;
                if (MiddleLine.Line.PointCount > 0)
                {
                    // The distance between the last left and right points is the reference that
                    // detected widths are compared against.
                    tMovePolyline.FromPoint = LeftLine.Line.Point[LeftLine.Line.PointCount - 1];
                    tMovePolyline.ToPoint = RightLine.Line.Point[RightLine.Line.PointCount - 1];
                    tDisPreLeft = tMovePolyline.Length;
                }
                // The next centre candidate is projected pWidth ahead of the last vertex along the
                // current heading. If the width detected there differs from the current edge
                // distance by more than 4, a candidate 10 % further on is also tried. The closer
                // match is kept.
                tCenter3 = GeometryOperations.GetPoint(tLineLastPoint, pWidth, 90 - tAngle);
                tBufferPolyline2 = AutoDistinguish3(0, tCenter3) as IPolyline;
                if (Math.Abs(tBufferPolyline2.Length - tDisPreLeft) > 4)
                {
                    tCenter2 = GeometryOperations.GetPoint(tLineLastPoint, (pWidth + (pWidth * 0.1)), 90 - tAngle);
                    tBufferPolyline3 = AutoDistinguish3(0, tCenter2) as IPolyline;
                    if (Math.Abs(tBufferPolyline2.Length - tDisPreLeft) < Math.Abs(tBufferPolyline3.Length - tDisPreLeft))
                    {
                        tCenter = tCenter3;
                        tBufferPolyline = tBufferPolyline2;
                    }
                    else
                    {
                        tCenter = tCenter2;
                        tBufferPolyline = tBufferPolyline3;
                    }
                }
                else
                {
                    tCenter = tCenter3;
                    tBufferPolyline = tBufferPolyline2;
                }

                // The predicted centre is the midpoint of the detected edge pair. Example: edges
                // at (0, 0) and (10, 4) give (5, 2).
                TempCenterPoint = new PointClass();
                TempCenterPoint.X = tBufferPolyline.FromPoint.X - ((tBufferPolyline.FromPoint.X - tBufferPolyline.ToPoint.X) / 2);
                TempCenterPoint.Y = tBufferPolyline.FromPoint.Y - ((tBufferPolyline.FromPoint.Y - tBufferPolyline.ToPoint.Y) / 2);
                TempCenterPoint.SpatialReference = tBufferPolyline.SpatialReference;

                IPointCollection tBPolyline = new PolylineClass();
                tBPolyline.AddPoint(tBufferPolyline.FromPoint);
                tBPolyline.AddPoint(TempCenterPoint);
                tBPolyline.AddPoint(tBufferPolyline.ToPoint);
                // The three markers show the detected left end, centre and right end.
                DrawPoint(tBPolyline);
            }
            if (tCenter != null)
            {
                int maxMouseX = 0, maxMouseY = 0;
                m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(tCenter, out maxMouseX, out maxMouseY);
                // Within 50 pixels of the left or right side, the view re-centres by at least half
                // its width along the heading.
                if (maxMouseX - 50 < 0 || maxMouseX + 50 > maxXImg)
                {
                    double tBuffer = 0;
                    if (maxMouseX - 50 < 0)
                    {
                        // Example: a prediction at pixel x 20 is 30 pixels inside the 50-pixel
                        // margin, which at 0.5 units per pixel is 15 units. With a view 500 units
                        // wide that is raised to 250.
                        tBuffer = (Math.Abs((maxMouseX - 50))) * tBufferX;
                    }
                    else if (maxMouseX + 50 > maxXImg)
                    {
                        tBuffer = ((maxMouseX + 50) - maxXImg) * tBufferX;
                    }
                    if (tBuffer < m_hookHelper.ActiveView.Extent.Width / 2)
                    {
                        tBuffer = m_hookHelper.ActiveView.Extent.Width * 0.5;
                    }
                    // With a heading of exactly 0 the view is centred on the clicked position
                    // instead, and a synthetic one-pixel move redraws the rubber band.
                    if (tAngle != 0)
                    {
                        tCenter1 = GeometryOperations.GetPoint(tMovePoint, tBuffer, 90 - tAngle);
                        //三角约束条件判断,当前窗口打下一W/2
                        (m_hookHelper.Hook as IMapControl2).CenterAt(tCenter1);
                    }
                    else
                    {
                        (m_hookHelper.Hook as IMapControl2).CenterAt(tCenter1);
                        this.OnMouseMove(1, 0, MousePoint.X + 1, MousePoint.Y + 1);
                    }
                }
                // Top and bottom are handled the same way with the view height, in the same call,
                // so a prediction near a corner can re-centre the view twice.
                if (maxMouseY < 50 || maxMouseY + 50 > maxYImg)
                {
                    double tBuffer = 0;
                    if (maxMouseY - 50 < 0)
                    {
                        tBuffer = (Math.Abs((maxMouseY - 50))) * tBufferY;
                        if (tBuffer < m_hookHelper.ActiveView.Extent.Height / 2)
                        {
                            tBuffer = m_hookHelper.ActiveView.Extent.Height * 0.5;
                        }
                    }
                    else if (maxMouseY + 50 > maxYImg)
                    {
                        tBuffer = ((maxMouseY + 50) - maxYImg) * tBufferY;
                        if (tBuffer < m_hookHelper.ActiveView.Extent.Height / 2)
                        {
                            tBuffer = m_hookHelper.ActiveView.Extent.Height * 0.5;
                        }
                    }
                    if (tAngle != 0)
                    {
                        tCenter1 = GeometryOperations.GetPoint(tMovePoint, tBuffer, 90 - tAngle);
                        //三角约束条件判断,当前窗口打下一W/2
                        (m_hookHelper.Hook as IMapControl2).CenterAt(tCenter1);
                    }
                    else
                    {
                        (m_hookHelper.Hook as IMapControl2).CenterAt(tCenter1);
                        this.OnMouseMove(1, 0, MousePoint.X + 1, MousePoint.Y + 1);
                    }
                }
                m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(TempCenterPoint, out maxMouseX, out maxMouseY);
                int tMouseX = 0, tMouseY = 0;
                m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(tCenter, out tMouseX, out tMouseY);
                System.Drawing.Point pImgP = _MapService.PointToScreen(new System.Drawing.Point(tMouseX, tMouseY));
                m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(tLineLastPoint, out maxMouseX, out maxMouseY);
                // MousePoint now holds the predicted centre's pixel, so the next detection tick
                // and F7 or F8 work from there even if the cursor is not moved.
                MousePoint.X = tMouseX;
                MousePoint.Y = tMouseY;
                // In auto-step mode the system cursor is physically moved to the predicted centre.
                if (drawParam.IsAutoStep)
                {
                    SetCursorPos(pImgP.X, pImgP.Y);
                }
                // Auto-track accepts the prediction when the gray value around it is close to the
                // one around the last vertex (within the tolerance below) and the detected width
                // differs from the current edge distance by under 30 %. Example: an edge distance
                // of 10 accepts widths strictly between 7 and 13.
                if (drawParam.IsAutoTrack && IsAuto)
                {
                    double ttAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1], TempCenterPoint);
                    ITopologicalOperator tOperator = TempCenterPoint as ITopologicalOperator;
                    IGeometry tBuffer = tOperator.Buffer(tBufferPolyline.Length / 2);
                    ImgDistinguish tImg = new ImgDistinguish();
                    TilesImage tiles = tImg.GetImg(tBuffer.Envelope);
                    // If image tiles cannot be read around either point, tracking stops without
                    // clicking.
                    if (tiles == null) return;
                    tiles.PixelCount = 9;
                    int T_ImgValue = tiles.GetGrayValue(TempCenterPoint);

                    tOperator = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1] as ITopologicalOperator;
                    tBuffer = tOperator.Buffer(tBufferPolyline.Length / 2);
                    tiles = tImg.GetImg(tBuffer.Envelope);
                    if (tiles == null) return;
                    tiles.PixelCount = 9;
                    int T_LastValue = tiles.GetGrayValue(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1]);
                    // defaultBufferY starts at a third of pWidth, and the retry loop adds another
                    // third before each try.
                    int defaultBufferY = pWidth / 3;


                    double tNextAngleValue = Math.Abs(Math.Abs(tAngle) - Math.Abs(ttAngle));
                    // 拐角小于 10 度时灰度容差为 25，否则为 30
                    int tGrayTolerance = tNextAngleValue < 10 ? 25 : 30;
                    if (Math.Abs(T_ImgValue - T_LastValue) < tGrayTolerance && Math.Abs(tBufferPolyline.Length - tMovePolyline.Length) < tMovePolyline.Length * 0.3)
                    {
                        IsAutoTrackPoint = true;
                        m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(TempCenterPoint, out maxMouseX, out maxMouseY);

                        //处理自动跟随逻辑
                        OnMouseDown(2, 0, maxMouseX, maxMouseY);
                    }
                    else
                    {
                        int tTryCount = 0;
                        // On failure, tracking retries at shorter look-ahead distances, reducing
                        // by a third of pWidth each time, up to three tries. Example: pWidth 30
                        // tries 20 and then 10 before stopping.
                        while (pWidth - defaultBufferY >= 3)
                        {
                            tTryCount++;
                            defaultBufferY += pWidth / 3;
                            if (tTryCount > 3)
                            {
                                this.IsAutoTrackPoint = false;
                                break;
                            }
                            // AutoTrack repeats the prediction at the shorter distance with its
                            // stricter test and returns the centre or null.
                            IPoint ttTempCenter = AutoTrack(X, Y, pWidth - defaultBufferY);
                            if (ttTempCenter != null)
                            {
                                TempCenterPoint = ttTempCenter;
                                IsAutoTrackPoint = true;
                                m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(TempCenterPoint, out maxMouseX, out maxMouseY);
                                //处理自动跟随逻辑
                                this.OnMouseDown(2, 0, maxMouseX, maxMouseY);
                                break;
                            }
                            this.IsAutoTrackPoint = false;
                        }
                    }
                }
            }
        }

        private IPoint AutoTrack(int X, int Y, int pWidth)
        {
            // Makes the same prediction as MoveMapExtent but without panning. It overwrites
            // TempCenterPoint, redraws the markers and moves the system cursor to any prediction
            // it makes, but returns a point only when auto-track is on and the stricter test
            // passes. Exceptions are logged and rethrown; MoveMapExtent has no catch of its own,
            // so they reach the click handler's catch.
            IPoint retPoint = null;
            try
            {
                IPoint pLocation = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

                IPoint tMovePoint = new PointClass { X = m_hookHelper.ActiveView.Extent.XMax - m_hookHelper.ActiveView.Extent.Width / 2, Y = m_hookHelper.ActiveView.Extent.YMax - m_hookHelper.ActiveView.Extent.Height / 2 };
                IPoint tMaxP = new PointClass { X = m_hookHelper.ActiveView.Extent.XMax, Y = m_hookHelper.ActiveView.Extent.YMin };
                int maxXImg = 0, maxYImg = 0;
                m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(tMaxP, out maxXImg, out maxYImg);

                System.Drawing.Point maxScreenPoint = _MapService.PointToScreen(new System.Drawing.Point(maxXImg, maxYImg));
                System.Drawing.Point imgP = _MapService.PointToScreen(new System.Drawing.Point(0, 0));


                IPoint tCenter1 = pLocation;
                double tAngle = 0;
                if (MiddleLine.Line.PointCount > 1)
                {
                    tAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 2], MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1]);
                }
                //计算fextent高度和宽度上的片段
                double tBufferX = m_hookHelper.ActiveView.Extent.Width / maxXImg;
                double tBufferY = m_hookHelper.ActiveView.Extent.Height / maxYImg;


                IPoint tLineLastPoint = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1];// 记录最后一个点
                IPoint tCenter = null;
                IPoint tCenter2 = null;
                IPoint tCenter3 = null;
                IPolyline tBufferPolyline = null;
                IPolyline tBufferPolyline2 = null;
                IPolyline tBufferPolyline3 = null;

                IPolyline tMovePolyline = new PolylineClass();
                if (MiddleLine.Line.PointCount > 1)
                {
                    double tDisPreLeft = 0;
                    if (MiddleLine.Line.PointCount > 0)
                    {
                        tMovePolyline.FromPoint = LeftLine.Line.Point[LeftLine.Line.PointCount - 1];
                        tMovePolyline.ToPoint = RightLine.Line.Point[RightLine.Line.PointCount - 1];
                        tDisPreLeft = tMovePolyline.Length;
                    }
                    tCenter3 = GeometryOperations.GetPoint(tLineLastPoint, pWidth, 90 - tAngle);
                    tBufferPolyline2 = AutoDistinguish3(0, tCenter3) as IPolyline;
                    if (Math.Abs(tBufferPolyline2.Length - tDisPreLeft) > 4)
                    {
                        tCenter2 = GeometryOperations.GetPoint(tLineLastPoint, (pWidth + (pWidth * 0.1)), 90 - tAngle);
                        tBufferPolyline3 = AutoDistinguish3(0, tCenter2) as IPolyline;
                        if (Math.Abs(tBufferPolyline2.Length - tDisPreLeft) < Math.Abs(tBufferPolyline3.Length - tDisPreLeft))
                        {
                            tCenter = tCenter3;
                            tBufferPolyline = tBufferPolyline2;
                        }
                        else
                        {
                            tCenter = tCenter2;
                            tBufferPolyline = tBufferPolyline3;
                        }
                    }
                    else
                    {
                        tCenter = tCenter3;
                        tBufferPolyline = tBufferPolyline2;
                    }

                    TempCenterPoint = new PointClass();
                    TempCenterPoint.X = tBufferPolyline.FromPoint.X - ((tBufferPolyline.FromPoint.X - tBufferPolyline.ToPoint.X) / 2);
                    TempCenterPoint.Y = tBufferPolyline.FromPoint.Y - ((tBufferPolyline.FromPoint.Y - tBufferPolyline.ToPoint.Y) / 2);
                    TempCenterPoint.SpatialReference = tBufferPolyline.SpatialReference;

                    IPointCollection tBPolyline = new PolylineClass();
                    tBPolyline.AddPoint(tBufferPolyline.FromPoint);
                    tBPolyline.AddPoint(TempCenterPoint);
                    tBPolyline.AddPoint(tBufferPolyline.ToPoint);
                    DrawPoint(tBPolyline);
                }
                int maxMouseX = 0, maxMouseY = 0;
                if (tCenter != null)
                {

                    m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(TempCenterPoint, out maxMouseX, out maxMouseY);
                    int tMouseX = 0, tMouseY = 0;
                    m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(tCenter, out tMouseX, out tMouseY);
                    System.Drawing.Point pImgP = _MapService.PointToScreen(new System.Drawing.Point(tMouseX, tMouseY));
                    m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(tLineLastPoint, out maxMouseX, out maxMouseY);
                    MousePoint.X = tMouseX;
                    MousePoint.Y = tMouseY;
                    SetCursorPos(pImgP.X, pImgP.Y);

                    if (drawParam.IsAutoTrack)
                    {
                        double ttAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1], TempCenterPoint);
                        ITopologicalOperator tOperator = TempCenterPoint as ITopologicalOperator;
                        IGeometry tBuffer = tOperator.Buffer(tBufferPolyline.Length / 2);
                        ImgDistinguish tImg = new ImgDistinguish();
                        TilesImage tiles = tImg.GetImg(tBuffer.Envelope);
                        if (tiles == null) return retPoint;
                        tiles.PixelCount = 9;
                        int T_ImgValue = tiles.GetGrayValue(TempCenterPoint);

                        tOperator = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1] as ITopologicalOperator;
                        tBuffer = tOperator.Buffer(tBufferPolyline.Length / 2);
                        tiles = tImg.GetImg(tBuffer.Envelope);
                        if (tiles == null) return retPoint;
                        tiles.PixelCount = 9;
                        int T_LastValue = tiles.GetGrayValue(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1]);
                        double tNextAngleValue = Math.Abs(Math.Abs(tAngle) - Math.Abs(ttAngle));
                        // AutoTrack's acceptance is stricter than MoveMapExtent's: the turn must
                        // be under 5° and the gray tolerance is fixed at 25.
                        if ((tNextAngleValue < 5) && Math.Abs(T_ImgValue - T_LastValue) < 25 && Math.Abs(tBufferPolyline.Length - tMovePolyline.Length) < tMovePolyline.Length * 0.3)
                        {
                            retPoint = TempCenterPoint;
                        }
                    }
                }
                return retPoint;
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 执行 AutoTrack 异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 执行 AutoTrack 异常信息结束");
                throw exp;
            }
        }

        /// <summary>
        /// 定时进行自动识别影像,表面阻塞时不会出现
        /// 此方法位于OnMouseDown之前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void autoDistinguishTimer_Tick(object sender, EventArgs e)
        {
            // One detection pass at the stored mouse position. It needs at least one centre
            // vertex, because the scan direction is the heading from the last vertex toward the
            // mouse.
            try
            {
                // MousePoint is used instead of event coordinates because the timer fires without
                // a mouse event.
                IPoint tEmptyPoint = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(MousePoint.X, MousePoint.Y);
                double tAngle = 0;
                if (!(MiddleLine.Line.PointCount > 0))
                {
                    return;
                }
                tAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1], tEmptyPoint);
                // When the mouse sits exactly on the last vertex the angle is NaN, and the vertex
                // before it supplies the heading instead. With no usable heading nothing is
                // detected and the timer just stops.
                if (double.IsNaN(tAngle) && MiddleLine.Line.PointCount - 2 > -1)
                {
                    tAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 2], tEmptyPoint);
                }
                if (!double.IsNaN(tAngle))
                {
                    // This repeats the same three-tolerance comparison as AutoDistinguish3, but
                    // centred on the mouse position rather than on a given point.
                    IPolyline tBufferPolyline = AutoDistinguish(tAngle, null) as IPolyline;
                    drawParam.ToloranceScale += 0.05;
                    IPolyline tBufferPolyline2 = AutoDistinguish(tAngle, null) as IPolyline;
                    drawParam.ToloranceScale -= 0.1;
                    IPolyline tBufferPolyline3 = AutoDistinguish(tAngle, null) as IPolyline;
                    drawParam.ToloranceScale += 0.05;

                    // Given the early return above, the reference always comes from the distance
                    // between the last left and right points.
                    double tDisPreLeft = drawParam.Width;
                    if (MiddleLine.Line.PointCount > 0)
                    {
                        IPolyline tMovePolyline = new PolylineClass();
                        tMovePolyline.FromPoint = LeftLine.Line.Point[LeftLine.Line.PointCount - 1];
                        tMovePolyline.ToPoint = RightLine.Line.Point[RightLine.Line.PointCount - 1];
                        tDisPreLeft = tMovePolyline.Length;
                    }
                    if (Math.Abs(tBufferPolyline.Length - tDisPreLeft) < Math.Abs(tBufferPolyline2.Length - tDisPreLeft))
                    {
                        if (Math.Abs(tBufferPolyline.Length - tDisPreLeft) > Math.Abs(tBufferPolyline3.Length - tDisPreLeft))
                        {
                            tBufferPolyline = tBufferPolyline3;
                        }
                    }
                    else
                    {
                        if (Math.Abs(tBufferPolyline2.Length - tDisPreLeft) > Math.Abs(tBufferPolyline3.Length - tDisPreLeft))
                        {
                            tBufferPolyline = tBufferPolyline3;
                        }
                        else
                        {
                            tBufferPolyline = tBufferPolyline2;
                        }
                    }
                    TempWidht = tBufferPolyline.Length;
                    // The detected width is discarded when it falls outside ±50 % of
                    // drawParam.Width, once the centre line has two points. Example: with width
                    // 10, anything above 15 or below 5 sets TempWidht to -1. The red helper
                    // markers are then removed.
                    if ((TempWidht > drawParam.Width + (drawParam.Width * 0.5) || TempWidht < drawParam.Width - (drawParam.Width * 0.5)) && MiddleLine.Line.PointCount > 1)
                    {
                        // TempWidht = -1 together with TempCenterPoint = null is the "detection
                        // failed" state. F7 checks for it and falls back to the F8 behaviour.
                        TempWidht = -1;
                        TempCenterPoint = null;
                        try
                        {
                            if (PointElement.Count > 0)
                            {
                                // The markers are deleted from the graphics container and the list
                                // is replaced, so no helper markers remain while detection is
                                // failing.
                                foreach (var item in PointElement)
                                {
                                    m_hookHelper.ActiveView.GraphicsContainer.DeleteElement(item);
                                }
                                PointElement = new List<IElement>();
                                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, m_hookHelper.ActiveView.Extent);
                            }
                        }
                        catch (Exception exp)
                        {
                            KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程 中 定时进行自动识别影像 时异常，异常信息如下：");
                            KGIS.Framework.Utils.LogAPI.Debug(exp);
                            KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程 中 定时进行自动识别影像 异常信息结束");
                        }
                    }
                    else
                    {
                        // The candidate centre is the midpoint of the detected edge pair. F7 later
                        // clicks there, and DrawPoint marks it.
                        TempCenterPoint = new PointClass();
                        TempCenterPoint.X = tBufferPolyline.FromPoint.X - ((tBufferPolyline.FromPoint.X - tBufferPolyline.ToPoint.X) / 2);
                        TempCenterPoint.Y = tBufferPolyline.FromPoint.Y - ((tBufferPolyline.FromPoint.Y - tBufferPolyline.ToPoint.Y) / 2);
                        TempCenterPoint.SpatialReference = tBufferPolyline.SpatialReference;

                        IPointCollection tBPolyline = new PolylineClass();
                        tBPolyline.AddPoint(tBufferPolyline.FromPoint);
                        tBPolyline.AddPoint(TempCenterPoint);
                        tBPolyline.AddPoint(tBufferPolyline.ToPoint);
                        DrawPoint(tBPolyline);
                    }
                }
                // The timer is stopped after one run, so detection happens once per restart. Mouse
                // moves and the tolerance keys restart it, which debounces it to 100 ms after the
                // last change.
                autoDistinguishTimer.Stop();
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 定时进行自动识别影像 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 定时进行自动识别影像 时异常信息结束");
            }
        }

        /// <summary>
        /// 捕捉矢量
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="pLayers"></param>
        /// <returns></returns>
        private List<IFeature> Snapping(IPoint pPoint, List<IFeatureLayer> pLayers)
        {
            // Collects the rows identified at the point in each given layer that supports
            // IIdentify. If an identify fails part-way, the error is logged and the features found
            // so far are returned.
            List<IFeature> retValue = new List<IFeature>();
            try
            {
                if (pPoint != null && pLayers != null)
                {
                    foreach (IFeatureLayer item in pLayers)
                    {
                        IIdentify indetify = item as IIdentify;
                        if (indetify == null)
                        {
                            continue;
                        }
                        IArray array = indetify.Identify(pPoint);
                        if (array == null)
                        {
                            continue;
                        }
                        for (int k = 0; k < array.Count; k++)
                        {
                            IRowIdentifyObject row_identify = (IRowIdentifyObject)array.get_Element(k);
                            if (row_identify == null)
                            {
                                continue;
                            }
                            IFeature feature = row_identify.Row as IFeature;
                            retValue.Add(feature);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 捕捉 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 捕捉 时异常信息结束");
            }
            return retValue;
        }

        /// <summary>
        /// 获取当前地图中可见的矢量图层
        /// </summary>
        /// <param name="pMap">地图容器</param>
        /// <param name="geoType">矢量类型</param>
        /// <returns></returns>
        private List<IFeatureLayer> GetVisibleLayer(IMap pMap, esriGeometryType geoType = esriGeometryType.esriGeometryAny)
        {
            // Collects visible feature layers whose shape type equals geoType, and descends into
            // visible group layers through GetVisibleLayerByGroupLayer. A null map gives an empty
            // list; a failure returns what was gathered before it.
            List<IFeatureLayer> retValue = new List<IFeatureLayer>();
            if (pMap == null) return retValue;
            try
            {
                //遍历图层容器中的图层
                for (int i = 0; i < pMap.LayerCount; i++)
                {
                    ILayer pLayer = pMap.get_Layer(i);
                    if (pLayer is IFeatureLayer)
                    {
                        if ((pLayer as IFeatureLayer).Visible && (pLayer as IFeatureLayer).FeatureClass.ShapeType == geoType)
                        {
                            retValue.Add(pLayer as IFeatureLayer);
                        }
                    }
                    else if (pLayer is ICompositeLayer)//组图层
                    {
                        if ((pLayer as IGroupLayer).Visible)
                        {
                            retValue.AddRange(GetVisibleLayerByGroupLayer(pLayer as ICompositeLayer, geoType));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 获取当前地图中可见的矢量图层 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(exp);
                KGIS.Framework.Utils.LogAPI.Debug("画线物面（线状地物面）工具 过程中 获取当前地图中可见的矢量图层 时异常信息结束");
            }
            return retValue;
        }

        /// <summary>
        /// 获取可见的矢量图层（组图层中）
        /// </summary>
        /// <param name="pGroupLayer"></param>
        /// <param name="geoType"></param>
        /// <returns></returns>
        private List<IFeatureLayer> GetVisibleLayerByGroupLayer(ICompositeLayer pGroupLayer, esriGeometryType geoType = esriGeometryType.esriGeometryAny)
        {
            // Annotation layers are skipped, visible nested group layers are searched recursively,
            // and visible feature layers are kept when their shape type matches.
            List<IFeatureLayer> retValue = new List<IFeatureLayer>();
            if (pGroupLayer != null && pGroupLayer.Count > 0)
            {
                for (int i = 0; i < pGroupLayer.Count; i++)
                {
                    ILayer tLayer = pGroupLayer.Layer[i];
                    // 判断图层类型
                    if (tLayer is IAnnotationLayer)
                    {
                    }
                    else if (tLayer is IGroupLayer)
                    {
                        if ((tLayer as IGroupLayer).Visible)
                        {
                            retValue.AddRange(GetVisibleLayerByGroupLayer(tLayer as ICompositeLayer, geoType));
                        }
                    }
                    else
                    {
                        if (tLayer is IFeatureLayer)
                        {
                            if ((tLayer as IFeatureLayer).Visible && (tLayer as IFeatureLayer).FeatureClass.ShapeType == geoType)
                            {
                                retValue.Add(tLayer as IFeatureLayer);
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        #region 影像自动识别
        /// <summary>
        /// 捕捉设置符合宽度的线
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="pPoint"></param>
        /// <returns></returns>
        private IPointCollection AutoDistinguish3(double angle = 0, IPoint pPoint = null)
        {
            // Detection is run at the current tolerance, then at +0.05, then at -0.05. The result
            // whose length is closest to the current left-to-right edge distance is kept. Example:
            // the current width is 10 and the results are 9, 12 and 10.5. The first is kept,
            // because |9 - 10| = 1 is below both |12 - 10| = 2 and |10.5 - 10| = 0.5 is smaller
            // still, so 10.5 wins.
            IPolyline tBufferPolyline = AutoDistinguish(angle, pPoint) as IPolyline;
            drawParam.ToloranceScale += 0.05;
            IPolyline tBufferPolyline2 = AutoDistinguish(angle, pPoint) as IPolyline;
            drawParam.ToloranceScale -= 0.1;
            IPolyline tBufferPolyline3 = AutoDistinguish(angle, pPoint) as IPolyline;
            // The three adjustments (+0.05, -0.1, +0.05) net to zero, so ToloranceScale ends where
            // it started, within floating-point rounding. If AutoDistinguish throws between them,
            // the scale is left shifted.
            drawParam.ToloranceScale += 0.05;

            // Before any vertex exists, the reference width is drawParam.Width. After that it is
            // the measured distance between the last left point and the last right point.
            double tDisPreLeft = drawParam.Width;
            if (MiddleLine.Line.PointCount > 0)
            {
                IPolyline tMovePolyline = new PolylineClass();
                tMovePolyline.FromPoint = LeftLine.Line.Point[LeftLine.Line.PointCount - 1];
                tMovePolyline.ToPoint = RightLine.Line.Point[RightLine.Line.PointCount - 1];
                tDisPreLeft = tMovePolyline.Length;
            }
            // Rule: if the base result is closer to the reference than the +0.05 result, it is
            // kept unless the -0.05 result is closer still; otherwise the closer of the +0.05 and
            // -0.05 results wins, the +0.05 one on a tie. Example: reference 10 and results 13,
            // 11, 8. Since 3 is not below 1 and |11 - 10| = 1 is not above |8 - 10| = 2, 11 is
            // returned.
            if (Math.Abs(tBufferPolyline.Length - tDisPreLeft) < Math.Abs(tBufferPolyline2.Length - tDisPreLeft))
            {
                if (Math.Abs(tBufferPolyline.Length - tDisPreLeft) > Math.Abs(tBufferPolyline3.Length - tDisPreLeft))
                {
                    tBufferPolyline = tBufferPolyline3;
                }
            }
            else
            {
                if (Math.Abs(tBufferPolyline2.Length - tDisPreLeft) > Math.Abs(tBufferPolyline3.Length - tDisPreLeft))
                {
                    tBufferPolyline = tBufferPolyline3;
                }
                else
                {
                    tBufferPolyline = tBufferPolyline2;
                }
            }
            return tBufferPolyline as IPointCollection;
        }

        /// <summary>
        /// 在附近检索目标
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="pPoint"></param>
        private IPointCollection AutoDistinguish(double angle = 0, IPoint pPoint = null)
        {
            // Scans the image outward from a centre point in both directions across the heading,
            // one pixel per step. Each side keeps growing while the gray value stays close to the
            // running average of accepted samples. With no point given, the stored mouse position
            // is the centre.
            IPoint pCenter = pPoint;

            //未传入点时以鼠标位置为中心
            if (pCenter == null)
            {
                pCenter = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(MousePoint.X, MousePoint.Y);
            }

            // The result always has exactly two points: index 0 is the left edge and index 1 is
            // the right edge. Both start at pCenter, so a failed search yields a zero-length line
            // rather than null.
            IPointCollection retPolyline = new PolylineClass();
            retPolyline.AddPoint(pCenter);
            retPolyline.AddPoint(pCenter);
            // Before a second point exists, the search box is 50 map units square and the search
            // reaches at most 25 in each direction. With two or more points, both the box
            // half-size and the search reach become drawParam.Width.
            double IndexArea = 50;
            IEnvelope tCenter = new EnvelopeClass();
            if (MiddleLine.Line.PointCount > 1)
            {
                tCenter.XMax = pCenter.X + drawParam.Width;
                tCenter.XMin = pCenter.X - drawParam.Width;
                tCenter.YMax = pCenter.Y + drawParam.Width;
                tCenter.YMin = pCenter.Y - drawParam.Width;
                IndexArea = drawParam.Width;
                angle = GeometryOperations.getAngle(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1], pCenter);
                if (double.IsNaN(angle) && MiddleLine.Line.PointCount - 2 > -1)
                {
                    angle = GeometryOperations.getAngle(MiddleLine.Line.Point[MiddleLine.Line.PointCount - 2], pCenter);
                }
                // With two or more points, the angle is recomputed from the last centre-line
                // vertex to pCenter. The angle passed in is then ignored. If pCenter coincides
                // with both of the last two vertices, the method returns the degenerate
                // two-copies-of-pCenter line.
                if (double.IsNaN(angle)) return retPolyline;
            }
            else
            {
                tCenter.XMax = pCenter.X + IndexArea / 2;
                tCenter.XMin = pCenter.X - IndexArea / 2;
                tCenter.YMax = pCenter.Y + IndexArea / 2;
                tCenter.YMin = pCenter.Y - IndexArea / 2;
            }
            tCenter.SpatialReference = m_hookHelper.FocusMap.SpatialReference;
            // This check also covers a NaN angle passed in by a caller while fewer than two centre
            // points exist.
            if (double.IsNaN(angle)) return retPolyline;

            // ImgDistinguish reads the image tiles covering the search box; without tiles the
            // two-copies-of-pCenter line is returned.
            ImgDistinguish tImg = new ImgDistinguish();
            TilesImage tiles = tImg.GetImg(tCenter);
            if (tiles == null) return retPolyline;



            // The centre value is read with a 49-pixel sample before PixelCount is set back to 1.
            // So the reference gray is taken over a larger patch than each step. The step length
            // is then Resolution * sqrt(1), one pixel.
            tiles.PixelCount = 49;
            int tValue = tiles.GetGrayValue(pCenter);
            tiles.PixelCount = 1;
            // Example: at a resolution of 0.5 map units per pixel the step is 0.5, so a search
            // reach of 10 takes at most 19 steps on each side.
            double distance = tiles.Resolution * Math.Sqrt(tiles.PixelCount);


            double temp = distance;
            // Accepted samples from both sides share one list, so the average each step is
            // compared against starts from the centre value and mixes left and right samples.
            List<int> tHsitList = new List<int>();
            tHsitList.Add(tValue);
            int tLeftTolerance = 0;
            int tRightTolerance = 0;
            double tAverage = 0;
            double tToloranceScale = drawParam.ToloranceScale;

            double MaxTolerance = 2.5;

            // 最大搜索距离
            double distanceZH = IndexArea;

            while (temp < distanceZH)
            {
                tAverage = Math.Floor((double)tHsitList.Sum() / tHsitList.Count);
                // A side keeps searching while its count of consecutive rejected samples is below
                // MaxTolerance / distance. Example: at 0.5 map units per pixel that limit is 2.5 /
                // 0.5 = 5 misses. Any accepted sample resets the count to zero.
                if (tLeftTolerance < MaxTolerance / distance) //阀值控制
                {
                    IPoint tLeftPoint = GeometryOperations.GetPoint(pCenter, temp, -angle);
                    int leftTempValue = tiles.GetGrayValue(tLeftPoint);
                    // A gray value of -1 stops the whole scan for both sides, not just this side.
                    // The returned ends are then wherever each side had reached.
                    if (leftTempValue == -1)
                    {
                        break;
                    }
                    // Example: an average of 120 with tolerance 0.2 accepts gray values strictly
                    // between 96 and 144.
                    if (Math.Abs(leftTempValue - tAverage) < tAverage * tToloranceScale)
                    {
                        tLeftTolerance = 0;
                        tHsitList.Add(leftTempValue);
                        retPolyline.UpdatePoint(0, tLeftPoint);
                    }
                    else
                    {
                        tLeftTolerance++;
                        // Only the first few misses still move the end point outward, below
                        // MaxTolerance / distance / 5. Example: at a resolution of 0.5 that limit
                        // is 1, so no miss moves the end. At a resolution of 0.1 the limit is 5,
                        // so misses 1 to 4 still move it.
                        if (tLeftTolerance < MaxTolerance / distance / 5)
                        {
                            retPolyline.UpdatePoint(0, tLeftPoint);
                        }
                    }
                }
                if (tRightTolerance < MaxTolerance / distance)
                {
                    // The right side steps the negative distance along the same direction, so both
                    // sides move away from pCenter at the same pace.
                    IPoint tRightPoint = GeometryOperations.GetPoint(pCenter, -temp, -angle);
                    int rightTempValue = tiles.GetGrayValue(tRightPoint);
                    if (rightTempValue == -1)
                    {
                        break;
                    }
                    if (Math.Abs(rightTempValue - tAverage) < tAverage * tToloranceScale)
                    {
                        tRightTolerance = 0;
                        tHsitList.Add(rightTempValue);
                        retPolyline.UpdatePoint(1, tRightPoint);
                    }
                    else
                    {
                        tRightTolerance++;
                        if (tRightTolerance < MaxTolerance / distance / 5)
                        {
                            retPolyline.UpdatePoint(1, tRightPoint);
                        }
                    }
                }
                temp += distance;
            }
            // Each end stays where the last accepted sample, or an early miss, put it; an end that
            // never moved is still pCenter.
            return retPolyline;
        }
        /// <summary>
        /// 第二版的
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="angle"></param>
        /// <param name="pWidht"></param>
        /// <returns></returns>
        private IPointCollection AutoDistinguish2(IPoint pPoint, double angle, double pWidht)
        {
            // The same scan as AutoDistinguish, but the caller supplies the centre, the direction
            // and the reach pWidht. The search box spans pWidht each way and the angle is used as
            // given. A NaN angle or missing tiles give the two-copies-of-pPoint line.
            IPoint pCenter = pPoint;

            IPointCollection retPolyline = new PolylineClass();
            retPolyline.AddPoint(pCenter);
            retPolyline.AddPoint(pCenter);
            //以中心点为圆心，以宽度为半径的范围
            IEnvelope tCenter = new EnvelopeClass();
            tCenter.XMax = pCenter.X + pWidht;
            tCenter.XMin = pCenter.X - pWidht;
            tCenter.YMax = pCenter.Y + pWidht;
            tCenter.YMin = pCenter.Y - pWidht;
            tCenter.SpatialReference = m_hookHelper.FocusMap.SpatialReference;

            if (double.IsNaN(angle)) return retPolyline;
            ImgDistinguish tImg = new ImgDistinguish();
            TilesImage tiles = tImg.GetImg(tCenter);
            if (tiles == null) return retPolyline;
            tiles.PixelCount = 49;
            int tValue = tiles.GetGrayValue(pCenter);
            tiles.PixelCount = 1;
            double distance = tiles.Resolution * Math.Sqrt(tiles.PixelCount);

            double temp = distance;
            List<int> tHsitList = new List<int>();
            tHsitList.Add(tValue);
            int tLeftTolerance = 0;
            int tRightTolerance = 0;
            double tAverage = 0;
            double tToloranceScale = drawParam.ToloranceScale;


            double MaxTolerance = 2.5;

            // Example: pWidht 10 at 0.5 units per pixel gives at most 19 steps on each side.
            while (temp < pWidht)
            {
                tAverage = Math.Floor((double)tHsitList.Sum() / tHsitList.Count);
                if (tLeftTolerance < MaxTolerance / distance) //阀值控制
                {
                    IPoint tLeftPoint = GeometryOperations.GetPoint(pCenter, temp, -angle);
                    int leftTempValue = tiles.GetGrayValue(tLeftPoint);
                    if (leftTempValue == -1)
                    {
                        break;
                    }
                    if (Math.Abs(leftTempValue - tAverage) < tAverage * tToloranceScale)
                    {
                        tLeftTolerance = 0;
                        tHsitList.Add(leftTempValue);
                        retPolyline.UpdatePoint(0, tLeftPoint);
                    }
                    else
                    {
                        tLeftTolerance++;
                        if (tLeftTolerance < MaxTolerance / distance / 5)
                        {
                            retPolyline.UpdatePoint(0, tLeftPoint);
                        }
                    }
                }
                if (tRightTolerance < MaxTolerance / distance)
                {
                    IPoint tRightPoint = GeometryOperations.GetPoint(pCenter, -temp, -angle);
                    int rightTempValue = tiles.GetGrayValue(tRightPoint);
                    if (rightTempValue == -1)
                    {
                        break;
                    }
                    if (Math.Abs(rightTempValue - tAverage) < tAverage * tToloranceScale)
                    {
                        tRightTolerance = 0;
                        tHsitList.Add(rightTempValue);
                        retPolyline.UpdatePoint(1, tRightPoint);
                    }
                    else
                    {
                        tRightTolerance++;
                        if (tRightTolerance < MaxTolerance / distance / 5)
                        {
                            retPolyline.UpdatePoint(1, tRightPoint);
                        }
                    }
                }
                temp += distance;
            }
            return retPolyline;
        }
        #endregion
        #region 第二轮识别的方法

        /// <summary>
        /// 绘制面要素
        /// </summary>
        /// <param name="pFeatureClass">图层</param>
        /// <param name="geometry">几何对象</param>
        /// <param name="featureSelection">选中对象集合</param>
        private void DrawFeature(IFeatureClass pFeatureClass, IGeometry geometry, IFeatureSelection featureSelection)
        {
            // Creates and stores one feature in pFeatureClass with the geometry, the map's spatial
            // reference and, when drawParam.DLBM splits cleanly, its two attribute parts. A null
            // or empty geometry stores nothing.
            if (geometry == null || geometry.IsEmpty)
            {
                return;
            }
            IFeature feature = pFeatureClass.CreateFeature();
            feature.Shape = geometry;
            feature.Shape.SpatialReference = m_hookHelper.FocusMap.SpatialReference;
            // DLBM is expected as "code-name", for example "1003-公路用地". The part before the hyphen
            // goes to field DLBM and the part after it to DLMC. Anything that does not split into
            // exactly two parts is left unset.
            if (!string.IsNullOrWhiteSpace(drawParam.DLBM))
            {
                // Example: "1003-公路用地" gives "1003" and "公路用地". Empty pieces are dropped, so
                // "1003-" yields one part and "a-b-c" three, and neither sets any field.
                var tArray = drawParam.DLBM.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                if (tArray.Length == 2)
                {
                    int valueIndex = feature.Fields.FindField("DLBM");
                    if (valueIndex > -1)
                    {
                        feature.set_Value(valueIndex, tArray[0]);
                    }
                    valueIndex = feature.Fields.FindField("DLMC");
                    if (valueIndex > -1)
                    {
                        feature.set_Value(valueIndex, tArray[1]);
                    }
                }
            }
            // Store writes the feature inside the open edit operation, and the new feature is then
            // added to the layer selection.
            feature.Store();
            featureSelection.Add(feature);
        }
        #endregion

        private void dataCheckView_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 窗体离开
        ///     当你切换到其他坐标系
        /// </summary>
        /// <returns></returns>
        public override bool Deactivate()
        {
            // Deactivation releases timers, the pan tool and the wheel hook before closing the
            // parameter window. IsDeactivate then makes any late wheel events return at once.
            Dispose();
            // 弹出查看窗体或置于程序最前面
            if (paramFrm != null)
            {
                // The parameter window lives only while the tool is active; the next OnClick opens
                // a new one.
                paramFrm.Close();
                paramFrm = null;
            }
            return base.Deactivate();
        }

        /// <summary>
        /// The keyboard counterpart of a left mouse click, used by F7 and F8. It runs the same
        /// edit-or-add steps as OnMouseDown but without the snap call, the Space check or resetting
        /// IsAuto, and it goes on to MoveMapExtent even when Drawing added no point.
        /// </summary>
        private void LeftClick(int X, int Y)
        {
            // 点击位置point
            IPoint tPoint = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
            // The same rules as a mouse click apply: a paused strip edits vertices, a live strip
            // gets a new point, and a point on or within 3 map units of the last vertex is
            // ignored.
            if (MiddleLine.Line.PointCount > 0 && !IsDrawing)
            {
                if (SnapElementPointIndex == -1)
                {
                    SnapElementPointIndex = SnapElement(tPoint, out SnapElementPointLine);
                }
                else
                {
                    if (SnapElementPointLine == 0)
                    {
                        // 修正中线
                        MiddleLine.Line.UpdatePoint(SnapElementPointIndex, tPoint);
                        // 通过点在中线的前一个点或后一个点进行调整方向角
                        double tAngle = 0;
                        if (SnapElementPointIndex == 0)
                        {
                            tAngle = GeometryOperations.getAngle(tPoint, MiddleLine.Line.Point[SnapElementPointIndex + 1]);
                        }
                        else
                        {
                            tAngle = GeometryOperations.getAngle(MiddleLine.Line.Point[SnapElementPointIndex - 1], tPoint);
                        }

                        // 调整边线
                        LeftLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(tPoint, drawParam.Width * 0.5, -tAngle));
                        RightLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(tPoint, drawParam.Width * -0.5, -tAngle));
                        MiddleLine.RefreshPoint(SnapElementPointIndex);
                        LeftLine.RefreshPoint(SnapElementPointIndex);
                        RightLine.RefreshPoint(SnapElementPointIndex);
                    }
                    else if (SnapElementPointLine == 1)
                    {
                        // 修正左线
                        LeftLine.Line.UpdatePoint(SnapElementPointIndex, tPoint);
                        LeftLine.RefreshPoint(SnapElementPointIndex);
                    }
                    else if (SnapElementPointLine == -1)
                    {
                        // 修正右线
                        RightLine.Line.UpdatePoint(SnapElementPointIndex, tPoint);
                        RightLine.RefreshPoint(SnapElementPointIndex);
                    }
                    // 清除元素变成的点
                    SnapElementPointIndex = -1;
                    IsDrawing = false;
                }
            }
            else
            {
                if (TempWidht < 10)
                {
                    MinPointDistance = 15;
                    MaxPointDistance = 40;
                }
                else if (TempWidht > 15)
                {
                    MinPointDistance = 30;
                    MaxPointDistance = 80;
                }
                if (MiddleLine.Line.PointCount > 0)
                {
                    var tempLastPoint = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1];
                    if (tempLastPoint.X == tPoint.X && tempLastPoint.Y == tPoint.Y)
                    {
                        return;
                    }
                    //此处判断和上一个结束判断条件，不能少于3米
                    IPolyline p1 = new PolylineClass();
                    p1.FromPoint = tPoint;
                    p1.ToPoint = tempLastPoint;
                    if (p1.Length < 3)
                    {
                        return;
                    }
                }
                // 自动配置，自动识别失败
                if (TempWidht == -1)
                {
                    TempWidht = 10;
                }
                // 绘制
                Drawing(tPoint);
                if (MiddleLine.Line.PointCount > 0) IsDrawing = true;
                if (MiddleLine.Line.PointCount > 1)
                {
                    IPoint tCenterPoint1 = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 2];
                    IPoint tCenterPoint2 = MiddleLine.Line.Point[MiddleLine.Line.PointCount - 1];
                    double tAngle = GeometryOperations.getAngle(tCenterPoint1, tCenterPoint2);
                    IPolyline tMovePolyline = new PolylineClass();
                    tMovePolyline.FromPoint = tCenterPoint2;
                    tMovePolyline.ToPoint = tCenterPoint1;

                    //移动地图
                    MoveMapExtent(X, Y, (int)Math.Floor(tMovePolyline.Length));
                }
                else
                {
                    MoveMapExtent(X, Y, 100);
                }
            }
        }

        private IPoint GetIntersectPoint(IPoint pointStart, IPoint pointEnd, IGeometry targetGeo)
        {
            var tpolyline = new PolylineClass();
            var tPointCollection = tpolyline as IPointCollection;
            if (pointStart.X == pointEnd.X)
            {
                double Ymin = targetGeo.Envelope.YMin;
                tPointCollection.AddPoint(pointStart);
                tPointCollection.AddPoint(new PointClass()
                {
                    X = pointEnd.X,
                    Y = Ymin
                });
            }
            else
            {
                // A ray is cast from pointStart through pointEnd to the target envelope's far
                // edge. Vertical rays go down to YMin. The crossing nearest pointEnd is returned,
                // or null when there is none.
                double Xmax = pointEnd.X > pointStart.X ? targetGeo.Envelope.XMax : targetGeo.Envelope.XMin;
                // Example: start (0, 0), end (2, 1) and an envelope XMax of 10 give slope 0.5 and
                // a ray ending at (10, 5). That ray is intersected with targetGeo, and the
                // crossing nearest (2, 1) is returned.
                double Dlt_X_Y = (pointStart.Y - pointEnd.Y) / (pointStart.X - pointEnd.X);
                double Ymax = pointStart.Y - (pointStart.X - Xmax) * Dlt_X_Y;
                tPointCollection.AddPoint(pointStart);
                tPointCollection.AddPoint(new PointClass()
                {
                    X = Xmax,
                    Y = Ymax
                });
            }
            var tPolylinePolygon = (ITopologicalOperator)targetGeo;
            // The 0-dimensional intersection is the set of crossing points, which can be empty.
            var intersectFea = tPolylinePolygon.Intersect(tpolyline, esriGeometryDimension.esriGeometry0Dimension);
            return GetMinDisPoint(intersectFea, pointEnd);
        }

        /// <summary>
        /// An empty intersection gives null; otherwise ReturnNearestPoint gives the crossing
        /// closest to pointEnd.
        /// </summary>
        private IPoint GetMinDisPoint(IGeometry geometry, IPoint pointEnd)
        {
            if (!geometry.IsEmpty)
            {
                var p = geometry as IProximityOperator;
                return p.ReturnNearestPoint(pointEnd, esriSegmentExtension.esriExtendTangents);
            }
            return null;
        }

        #region 地图滚轮缩放与Shirt+Home键滚轮缩放范围
        private void Platfrom_MapMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Wheel events arriving after Deactivate are ignored.
            if (IsDeactivate) return;
            if (drawParam != null)
            {
                // Ctrl plus the wheel changes the width by 0.5 per notch and reselects the
                // tolerance by band. Example: width 12 gives 0.2 and 35 gives 0.4. Widths that
                // truncate to 0 leave everything unchanged.
                if (Platform.Instance.GetCurrentKeyDown() == 17)//Ctrl + 滚轮
                {
                    // The width label and the redrawn edges use the last stored mouse position;
                    // the wheel event's own coordinates are not used.
                    IPoint tPoint = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(MousePoint.X, MousePoint.Y);
                    if (e.Delta > 0)
                    {
                        // Each wheel event changes the width by 0.5 whatever the size of Delta; a
                        // downward step is applied only while the width is above 0.
                        drawParam.Width = drawParam.Width + 0.5;
                    }
                    else if (e.Delta < 0 && drawParam.Width > 0)
                    {
                        drawParam.Width = drawParam.Width - 0.5;
                    }
                    // The checks run in order and later ones override earlier ones. Example: width
                    // 45.5 becomes 45, which sets 0.3, then 0.4, then 0.5; width 9.5 becomes 9 and
                    // gives 0.1.
                    var Mwidth = (int)Math.Abs(drawParam.Width);
                    if (Mwidth == 0) return;
                    if (Mwidth < 10)
                    {
                        drawParam.ToloranceScale = 0.1;
                    }
                    if (Mwidth == 10)
                    {
                        drawParam.ToloranceScale = 0.15;
                    }
                    if (Mwidth > 10 && Mwidth < 20)
                    {
                        drawParam.ToloranceScale = 0.2;
                    }
                    if (Mwidth == 20)
                    {
                        drawParam.ToloranceScale = 0.25;
                    }
                    if (Mwidth > 20)
                    {
                        drawParam.ToloranceScale = 0.3;
                    }
                    if (Mwidth > 30)
                    {
                        drawParam.ToloranceScale = 0.4;
                    }
                    if (Mwidth > 40)
                    {
                        drawParam.ToloranceScale = 0.5;
                    }

                    IsChangedWidht = true;
                    DrawTextElement(tPoint, ref TextElement);
                    // Moveing with width adjustment redraws the edges at the new width and leaves
                    // the centre band alone.
                    Moveing(tPoint, IsChangedWidht);
                }
                else
                {
                    // Shift plus the wheel adjusts tolerance through the 0 and 9 key handlers.
                    // Other wheel use gives zooming back to the map control.
                    if (IsShiftDown)
                    {
                        if (e.Delta > 0)
                        {
                            OnKeyDown((int)Keys.D0, 0);
                        }
                        if (e.Delta < 0)
                        {
                            OnKeyDown((int)Keys.D9, 0);
                        }
                        // Keys.P matches no branch of OnKeyDown, so this call only records P as
                        // the current key and keeps wheel zoom and arrow scrolling off.
                        OnKeyDown((int)Keys.P, 0);
                    }
                    else
                    {
                        (m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = true;
                        (m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = true;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 刷新跟随线
        /// </summary>
        /// <param name="hDC"></param>
        public override void Refresh(int hDC)
        {
            // On a view refresh the three rubber bands are redrawn onto the given device context
            // before the base tool refreshes.
            if (MiddleLine != null && MiddleLine.FollowLine != null) MiddleLine.FollowLine.Refresh(hDC);
            if (LeftLine != null && LeftLine.FollowLine != null) LeftLine.FollowLine.Refresh(hDC);
            if (RightLine != null && RightLine.FollowLine != null) RightLine.FollowLine.Refresh(hDC);
            base.Refresh(hDC);
        }

        #endregion

        /// <summary>
        /// Nothing is set up here; OnCreate and OnClick do the setup.
        /// </summary>
        public ControlsEditingDrawLineToPolygonToolForKDB()
        {
        }
    }
}
