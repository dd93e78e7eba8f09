/*
 * Draws a pair of parallel edge lines on the editor's target polyline layer around a dashed centre
 * line, and can place vertices at a band centre found from image grey values. OnClick builds three
 * LineModel objects whose vertices stay index-aligned; clicks and the F7/F8 keys add vertices
 * through Drawing and DrawPointExe, and mouse moves rubber-band through Moveing and MovePointExe.
 * Each move restarts a 100 ms timer whose tick runs AutoDistinguish to set TempWidht and
 * TempCenterPoint, which F7 or a right click then uses. MoveMapExtent probes ahead after each
 * vertex, pans, and may chain placements. Pressing Enter twice first pauses drawing, then stores
 * the edges as features.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

using KGIS.Framework.AE;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using KGIS.Framework.Utils.ExtensionMethod;
using KGIS.Framework.Commands;
using KGIS.Framework.Platform;
using KGIS.Framework.Maps;

using Elrozo.Plugin.EngineEditor.Common;
using Elrozo.Plugin.EngineEditor.Model;
using Elrozo.Plugin.EngineEditor.Views;
using DrawMode = Elrozo.Plugin.EngineEditor.Views.DrawMode;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    /// <summary>
    /// A map tool driven by the ArcGIS Engine mouse and key callbacks. It has two modes, switched
    /// by IsDrawing. While it is true, each click adds a vertex and the last segment follows the
    /// cursor. While it is false and vertices exist, a click picks the nearest vertex and the next
    /// click drops it at the new position. Undo, insert, delete and save all act on the three line
    /// models together.
    /// </summary>
    public class ControlsEditingDrawDoubleLineTool : BaseToolCommand
    {

        /// <summary>
        /// Enabled replaces this with a fresh EngineEditorClass on every poll, while snapEnv keeps
        /// the instance made in OnCreate. Edit state, target layer, geometry type and edit
        /// operations are read through whichever instance is current.
        /// </summary>
        private EngineEditorClass m_editor;
        private IHookHelper m_hookHelper = null;
        private IEngineSnapEnvironment snapEnv = null;
        /// <summary>
        /// Receives the mouse events while Space is held, so the map pans without leaving this
        /// tool. OnCreate and OnClick set it up with the same hook as the tool.
        /// </summary>
        private ControlsMapPanToolClass panTool = new ControlsMapPanToolClass();

        /// <summary>
        /// Set on the first Space press and cleared on release. While it is true, mouse down, move
        /// and up are forwarded to panTool. IsCtrlDown keeps the width label from being created
        /// again by key auto-repeat.
        /// </summary>
        private bool IsSpaceDown = false;
        private bool IsCtrlDown = false;

       
        /// <summary>
        /// Holds the last cursor position in view pixels. MoveMapExtent and AutoTrack overwrite it
        /// with the predicted probe point, so the recognition timer, F7 and F8 then read that point
        /// rather than the real mouse position.
        /// </summary>
        private System.Drawing.Point MousePoint; //鼠标位置
        /// <summary>
        /// Set by a Ctrl+wheel width change. While it is set, F7 does not apply TempWidht before
        /// the first segment, so a width chosen by hand is not replaced by the detected one.
        /// DrawComplete clears it.
        /// </summary>
        private bool IsChangedWidth = false;//是否调整了双线宽度

        private int MinPointDistance = 30; // 点距离指针的最小距离,以像素为单位
        private int MaxPointDistance = 80; // 点距离指针的最大距离,以像素为单位

        // Holds a WPF view: a field of the view's type would stop the class loading where there is no WPF.
        private dynamic paramFrm = null; // 设置参数

        /// <summary>
        /// True after F7, pressed or sent by a right click, has placed a vertex. Any other mouse
        /// press or F8 makes it false. MoveMapExtent chains automatic placements only while it is
        /// true.
        /// </summary>
        private bool IsAuto;

        //移动地图相关
        private bool AllowMoveMap = false;//是否允许移动地图
        /// <summary>
        /// Edge-scroll timer. OnMouseMove starts it when the cursor comes within MapBorderDistance
        /// pixels of a view edge, and each tick recentres the map a few pixels toward that edge
        /// until drawing stops or the cursor leaves the band.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Width, in pixels, of the band along each view edge that counts as near the border for
        /// edge scrolling.
        /// </summary>
        private int MapBorderDistance = 10;

        /// <summary>
        /// Debounce timer for image recognition. OnMouseMove and the sensitivity keys restart it,
        /// and its tick stops it after one successful run.
        /// </summary>
        private System.Windows.Forms.Timer autoDistinguishTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Marker graphics reused by DrawPoint, matched by index to the points it is given. A new
        /// empty list makes DrawPoint add fresh markers on its next call.
        /// </summary>
        private List<IElement> PointElement = new List<IElement>();
        /// <summary>
        /// Band width from the last recognition. The value -1 marks a rejected detection, and the
        /// next click turns it back into 10. F7 treats a value of 0 or less as no detection and
        /// places the vertex at the cursor instead.
        /// </summary>
        private double TempWidht = 0;
        /// <summary>
        /// Midpoint of the last detected band, in map units. F7 places a vertex here and then sets
        /// it back to null. While it is null, F7 falls back to F8.
        /// </summary>
        private IPoint TempCenterPoint = null;
        /// <summary>
        /// Index of the vertex picked for moving while drawing is paused, or -1 when no vertex is
        /// picked.
        /// </summary>
        private int SnapElementPointIndex = -1;
        /// <summary>
        /// Which line the picked vertex belongs to: 0 for the middle line, 1 for the left line, -1
        /// for the right line. After a Delete it is set to Int32.MaxValue, so no move branch
        /// applies until the next pick.
        /// </summary>
        private int SnapElementPointLine = 0;
        private IElement element = null;
        /// <summary>
        /// Counts Enter presses since the last save. It is only 0 or 1: the first press pauses
        /// drawing, the second saves and resets it.
        /// </summary>
        private int IsEnterClickNum = 0;
        private bool IsShiftDown = false;
        private bool isRunning = false;

        /// <summary>
        /// The three lines of the pair. Vertex i of each line belongs to the same cross-section, so
        /// every add, insert, remove and undo has to touch all three at the same index.
        /// </summary>
        private LineModel MiddleLine;
        private LineModel LeftLine;
        private LineModel RightLine;

        /// <summary>
        /// Merged stretches of existing target-layer lines at the start and end of the pair, built
        /// by DrawPointExe when those ends touch an existing line. A non-null EndLine with Shift
        /// held finishes the drawing.
        /// </summary>
        private IPolyline StartLine = null;
        private IPolyline EndLine = null;

        /// <summary>
        /// Width label shown near the cursor while Ctrl is held. DelElement removes it when Ctrl is
        /// released.
        /// </summary>
        private IElement TextElement;
        /// <summary>
        /// Set by Deactivate and cleared by OnClick. The wheel handler does nothing while it is
        /// true.
        /// </summary>
        private bool IsDeactivate;

        /// <summary>
        /// Moves the system cursor to screen pixel coordinates. MoveMapExtent and AutoTrack use it
        /// to put the pointer on a predicted point.
        /// </summary>
        [DllImport("User32", EntryPoint = "SetCursorPos")]
        public static extern void SetCursorPos(int x, int y);

        private bool _IsDrawing;//正在绘制 绘制按钮激活变色
        /// <summary>
        /// Taken from MapsManager in OnClick. It supplies the map container's wheel event and
        /// PointToScreen, which turns view pixels into screen pixels for cursor placement.
        /// </summary>
        private IMapService _MapService;
        /// <summary>
        /// The map's own wheel zoom and key scrolling are off while drawing, so those inputs
        /// control the tool instead.
        /// </summary>
        private bool IsDrawing{
            get{
                return _IsDrawing;
            }
            set{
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
        /// Drawing settings shared with the parameter window. OnClick creates them only when they
        /// are null, with LeftAndRight mode, width 10 and tolerance 0.2, so later activations keep
        /// the user's last values.
        /// </summary>
        private DrawParam drawParam
        {
            get;
            set;
        }
        /// <summary>
        /// Write-only. It pushes the auto-track flag to each line model that exists; a null model
        /// is skipped.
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

        /// <summary>
        /// Runs once when the command is created. The hook helper is made only if absent. A failure
        /// here is logged, and the tool is then left without an editor or snap environment.
        /// </summary>
        public override void OnCreate(object hook)
        {
            try
            {
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = hook;
                }
                this.panTool.OnCreate(hook);

                base.OnCreate(hook);
                this.m_editor = new EngineEditorClass();
                this.snapEnv = this.m_editor;

                
            }
            catch (Exception ex)
            {
                LogAPI.Debug("初始化 画双线 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("初始化 画双线 时异常信息结束");
            }
        }
        /// <summary>
        /// Activates the tool. Nothing is set up unless an edit session is running. Otherwise it
        /// opens the parameter window, wires the timers and wheel handler, and builds fresh line
        /// models.
        /// </summary>
        public override void OnClick()
        {
            try
            {
                _MapService = MapsManager.Instance.MapService;
                if (!(this.m_editor.EditState == esriEngineEditState.esriEngineStateEditing))
                    return;
                base.OnClick();

                
                this.panTool.OnClick();
                if (drawParam == null)
                {
                    drawParam = new DrawParam();
                    drawParam.DrawMode = DrawMode.LeftAndRight;
                    drawParam.Width = 10;
                    drawParam.ToloranceScale = 0.2;
                }

                // The window's Closed handler sets paramFrm to null, and a new window is opened
                // only once paramFrm is null.
                if (paramFrm != null)
                {
                    paramFrm.Close();
                }
                if (paramFrm == null)
                {
                    try
                    {
                        ShowParamFrm();
                    }
                    catch (Exception ex)
                    {
                        // Without WPF (Mono) there is no window: the tool draws with drawParam.
                        LogAPI.Debug(ex);
                    }
                }

                // Deactivate removes these Tick handlers again, which keeps one subscription per
                // activation.
                timer.Interval = 100;
                timer.Tick += timer_Tick;

                autoDistinguishTimer.Interval = 100;
                autoDistinguishTimer.Tick += autoDistinguishTimer_Tick;

                this.AllowMoveMap = false;

                if (_MapService != null)
                {
                    // Removing the handler first keeps a repeated OnClick from attaching it twice.
                    _MapService.MapContainerMouseWheel -= Platfrom_MapMouseWheel;
                    _MapService.MapContainerMouseWheel += Platfrom_MapMouseWheel;
                }

                // New models drop any geometry left from a previous activation. The middle line is
                // dashed and the two sides are solid.
                MiddleLine = new Model.LineModel(this.m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSDash, 0.5);
                LeftLine = new Model.LineModel(this.m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSSolid, 1);
                RightLine = new Model.LineModel(this.m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSSolid, 1);

                MiddleLine.Init();
                RightLine.Init();
                LeftLine.Init();



                this.IsDeactivate = false;
                this.IsSpaceDown = false;

                // Cross cursor while drawing. Space switches it to a hand until the key is
                // released.
                m_cursor = Cursors.Cross;

            }
            catch (Exception ex)
            {
                LogAPI.Debug("点击 画双线 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("点击 画双线 时异常信息结束");
                MessageHelper.ShowError(ex.Message);
            }
        }

        
        //计时器相关

        //标记漫游
        private void timer_Tick(object sender, EventArgs e)
        {
            // Recentres the map toward whichever edges the cursor is near. Example: with the
            // cursor at pixel (4, 300), only the left test passes, so the centre pixel X drops by
            // 5 and the map is centred there, scrolling the view left by 5 pixels per tick.
            try
            {

                IEnvelope pEnvelope = this.m_hookHelper.ActiveView.Extent;
                int X = 0;
                int Y = 0;
                int MapWidth = 0;
                int MapHeight = 0;
                // The view's bottom-right corner in pixels gives its width and height. Near an
                // edge the centre shifts 5 px that way each 100 ms tick.
                this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(new PointClass { X = pEnvelope.XMax, Y = pEnvelope.YMin }, out MapWidth, out MapHeight);
                IPoint pMapPoint = new PointClass { X = pEnvelope.XMin + (pEnvelope.XMax - pEnvelope.XMin) / 2, Y = pEnvelope.YMin + (pEnvelope.YMax - pEnvelope.YMin) / 2 };
                this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(pMapPoint, out X, out Y);

                bool IsDealMove = false;

                // The timer stops itself once IsDrawing is false, so edge scrolling ends after a
                // save, a Backspace, a pause or the final undo.
                if (!IsDrawing)
                {
                    timer.Stop();
                    return;
                }

                //地图如果快要缩小到仅含有起点和终点，并且屏幕没停止在起点或终点，滚动立不要动
                if (MousePoint.X < MapBorderDistance)
                {
                    IsDealMove = true;
                    X = X - 5;
                }
                if (MousePoint.Y < MapBorderDistance)
                {
                    IsDealMove = true;
                    Y = Y - 5;
                }
                if (Math.Abs(MapWidth - MousePoint.X) < MapBorderDistance)
                {
                    IsDealMove = true;
                    X = X + 5;
                }

                if (Math.Abs(MapHeight - MousePoint.Y) < MapBorderDistance)
                {
                    IsDealMove = true;
                    Y = Y + 5;
                }
                if (IsDealMove)
                {
                    pMapPoint = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                    (this.m_hookHelper.Hook as IMapControl2).CenterAt(pMapPoint);
                }

            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线时 计时器标记漫游 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线时 计时器标记漫游 时异常信息结束");
            }
        }
        
        // The parameter window is WPF, so it is made apart from OnClick.
        private void ShowParamFrm()
        {
            // Opens a non-modal window bound to drawParam, so settings changed there reach the
            // tool directly. The window opens at a fixed screen position and has no taskbar entry,
            // and the map keeps receiving input while it is open.
            FrmDrawDoublePolyline frm = new FrmDrawDoublePolyline(drawParam,0);
            paramFrm = frm;
            frm.SetParam(true, false);
            frm.Closed += paramFrm_Closed;
            frm.ShowInTaskbar = false;
            frm.Top = 175;
            frm.Left = 235;
            frm.Show();
        }

        //关闭参数设置界面
        private void paramFrm_Closed(object sender, EventArgs e)
        {
            // Dropping the reference lets the next OnClick open a new window.
            paramFrm = null;
        }

        
        /// <summary>
        /// Polled by the framework. It returns true only when a project with a database path is
        /// open, an edit session is running and the target layer is a polyline feature layer. In
        /// every other case, an active drawing is abandoned through Deactivate.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (MapsManager.Instance == null)
                    return false;
                object projTemp = MapsManager.Instance.CurrProjectInfo as Elrozo.PluginServiceInterface.ProjectInfo;
                if (projTemp == null)
                {
                    return false;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace((projTemp as Elrozo.PluginServiceInterface.ProjectInfo).GetProjDBPath()))
                    {
                        return false;
                    }
                }
                // Reads the edit state through a fresh EngineEditorClass on each poll.
                this.m_editor = new EngineEditorClass();
               
                
                if (this.m_editor.EditState == esriEngineEditState.esriEngineStateEditing && this.m_editor.TargetLayer != null)
                {
                    if (this.m_editor.TargetLayer is IFeatureLayer && (this.m_editor.TargetLayer as IFeatureLayer).FeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                    {
                        return true;
                    }
                    else
                    {
                        if (IsDrawing)
                        {
                            Deactivate();
                        }
                        return false;
                    }
                }
                else
                {
                    if (IsDrawing)
                    {
                        Deactivate();
                    }
                    return false;
                }
            }
        }

        //引擎鼠标和键盘事件

        //键盘
        public override void OnKeyDown(int keyCode, int Shift)
        {
            // Dispatches on the key code. Each branch has its own try/catch, so a failure in one
            // is logged without disturbing the others. The cursor's map point is computed first,
            // for the Delete, Ctrl and Insert branches. Other handlers call this method with
            // synthetic key codes: F7 from a right click, and D0, D9 and P from Shift+wheel.
            try
            {
                base.OnKeyDown(keyCode, Shift);

                (this.m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = false;
                (this.m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = false;
                IPoint pPoint = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(MousePoint.X, MousePoint.Y);

                // Records the key globally so the wheel handler can tell that Ctrl is held.
                // OnKeyUp resets it to -1.
                Platform.Instance.SetCurrentKeyDown(keyCode);

                // F7 places a vertex at the detected band centre instead of at the cursor.
                if (keyCode == (int)Keys.F7)
                {
                    try
                    {
                        //恢复到单击前的状态continue 是指单击后，状态未发生改变 自动捕捉影像
                        if (this.TempCenterPoint == null || TempWidht <= 0)
                        {
                            // With no detection yet, the vertex goes at the cursor instead.
                            OnKeyDown((int)Keys.F8, Shift);
                            return;
                        }

                        IsAuto = true;

                        // Before the first segment exists, and only when the width was not changed
                        // by hand, the detected width is applied and the rubber band redrawn, so
                        // the side lines match it.
                        if ((TempWidht > 0) && (this.MiddleLine.Line.PointCount == 1) && !IsChangedWidth)
                        {
                            drawParam.Width = TempWidht;
                            OnMouseMove(1, Shift, MousePoint.X, MousePoint.Y);
                        }

                        drawParam.Width = TempWidht;//TempWidht 单击动态设置给drawParam.Width;此为单击时存储的宽度 此话抵消 快捷键 减的一次

                        // -1 marks a pixel position not yet computed. The placement below runs
                        // only once both the last vertex and the centre have pixel positions, so
                        // it needs at least one existing vertex.
                        int mPX = -1;
                        int mPY = -1;
                        int mCX = -1;
                        int mCY = -1;

                        if (this.MiddleLine.Line.PointCount > 0)
                        {
                            this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1), out mPX, out mPY);
                        }
                        this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.TempCenterPoint, out mCX, out mCY);

                        if (mCX != -1 && mCY != -1 && mPX != -1 && mPY != -1)
                        {
                            //判断鼠标是否跳转到中间的双线上，如果是，就结束这条双线
                            IPolyline pPolyline = new PolylineClass();
                            pPolyline.FromPoint = MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1);
                            pPolyline.ToPoint = this.TempCenterPoint;
                            // A detected centre within 3 units of the last vertex first undoes
                            // that vertex, so no near-duplicate is kept.
                            if (pPolyline.Length < 3)
                            {
                                OnKeyDown((int)Keys.F9, 0);
                            }

                            // Places the vertex through the same path as a mouse click, using the
                            // detected centre's pixel position.
                            LeftClick(mCX, mCY);

                            this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1), out mCX, out mCY);
                        }

                        // The detection is used up. Until the recognition timer finds a new
                        // centre, the next F7 falls back to F8.
                        TempCenterPoint = null;
                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 F7 后自动识别 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 F7 后自动识别 时异常信息结束");
                    }
                }
                else if (keyCode == (int)Keys.F8)
                {
                    // F8 places a vertex at the cursor and clears IsAuto, which stops automatic
                    // chaining.
                    try
                    {
                        IsAuto = false;

                        int mPX = -1;
                        int mPY = -1;
                        if (this.MiddleLine.Line.PointCount > 0)
                        {
                            this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1), out mPX, out mPY);
                        }

                        // Pressing F8 within 30 px of the last vertex undoes it before placing the
                        // new point.
                        if (mPX != -1 && mPY != -1 && Math.Abs(MousePoint.X - mPX) < 30 && Math.Abs(MousePoint.Y - mPY) < 30)//判断是否按了两次F9
                        {
                            OnKeyDown((int)Keys.F9, 0);
                        }

                        // Uses MousePoint, which may already be the predicted point that
                        // MoveMapExtent stored.
                        LeftClick(MousePoint.X, MousePoint.Y);
                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 F8 后快捷键取点 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 F8 后快捷键取点 时异常信息结束");
                    }
                    
                }
                else if (keyCode == (int)Keys.F9 || keyCode == (int)Keys.Escape || keyCode == (int)Keys.Delete)
                {
                    try
                    {
                        // With drawing paused, Delete removes the vertex nearest the cursor from
                        // all three lines at the same index. Otherwise it undoes the last vertex.
                        if (this.MiddleLine.Line.PointCount > 0 && !IsDrawing)
                        {
                            //移动过后点位为最新点位  锁定最新点位
                            if (SnapElementPointIndex == -1)
                            {
                                // Only index-matched removal is applied when the snap falls on the
                                // middle line (SnapElementPointLine 0). A snap to a side line is
                                // ignored here.
                                SnapElementPointIndex = SnapElement(pPoint, out SnapElementPointLine);
                            }
                            if (SnapElementPointIndex != -1 && SnapElementPointLine == 0)
                            {
                                this.MiddleLine.Line.RemovePoints(SnapElementPointIndex, 1);
                                this.LeftLine.Line.RemovePoints(SnapElementPointIndex, 1);
                                this.RightLine.Line.RemovePoints(SnapElementPointIndex, 1);

                                this.MiddleLine.RefreshPoint(SnapElementPointIndex);
                                this.LeftLine.RefreshPoint(SnapElementPointIndex);
                                this.RightLine.RefreshPoint(SnapElementPointIndex);
                                
                                SnapElementPointIndex = -1;
                                // Int32.MaxValue matches none of the 0, 1 and -1 cases, so the
                                // next press snaps afresh.
                                SnapElementPointLine = Int32.MaxValue;
                            }
                        }
                        else
                        {
                            IPointCollection pPointCollection = new PolylineClass();
                            
                            // Each line is trimmed separately. When a side had only one vertex,
                            // removing it also stops its rubber band.
                            if (this.LeftLine.Line.PointCount > 1)
                            {
                                this.LeftLine.Line.RemovePoints(this.LeftLine.Line.PointCount - 1, 1);
                                pPointCollection.AddPoint(this.LeftLine.Line.get_Point(this.LeftLine.Line.PointCount - 1));
                            }
                            else if(this.LeftLine.Line.PointCount == 1)
                            {
                                this.LeftLine.Line.RemovePoints(this.LeftLine.Line.PointCount - 1, 1);
                                this.LeftLine.FollowLine.Stop();
                            }

                            if (this.RightLine.Line.PointCount > 1)
                            {
                                this.RightLine.Line.RemovePoints(this.RightLine.Line.PointCount - 1, 1);
                                pPointCollection.AddPoint(this.RightLine.Line.get_Point(this.RightLine.Line.PointCount - 1));
                            }
                            else if (this.RightLine.Line.PointCount == 1)
                            {
                                this.RightLine.Line.RemovePoints(this.RightLine.Line.PointCount - 1, 1);
                                this.RightLine.FollowLine.Stop();
                            }

                            if (this.MiddleLine.Line.PointCount > 1)
                            {
                                this.MiddleLine.Line.RemovePoints(this.MiddleLine.Line.PointCount - 1, 1);

                                
                                //移动到最新点
                                IEnvelope pEnv = this.m_hookHelper.ActiveView.Extent;
                                IPoint pMPoint = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1);
                                // If the new last vertex lies outside the view, the map is
                                // recentred on it so drawing can continue from there.
                                if ((pEnv.XMax < pMPoint.X) || (pEnv.XMin > pMPoint.X) || (pEnv.YMax < pMPoint.Y) || (pEnv.YMin > pMPoint.Y))
                                {
                                    (this.m_hookHelper.Hook as IMapControl2).CenterAt(pMPoint);
                                }
                            }
                            else if (this.MiddleLine.Line.PointCount == 1)
                            {
                                // Removing the only vertex ends the drawing: the rubber band
                                // stops, the marker list resets, and IsDrawing turns off, which
                                // also restores map wheel zoom.
                                this.MiddleLine.Line.RemovePoints(this.MiddleLine.Line.PointCount - 1, 1);

                                MiddleLine.FollowLine.Stop();
                                this.PointElement = new List<IElement>();
                                IsDrawing = false;
                            }

                            // All three redraw with the left line's count, which stays equal to
                            // the others.
                            this.LeftLine.DrawLine(this.LeftLine.Line.PointCount);
                            this.RightLine.DrawLine(this.LeftLine.Line.PointCount);
                            this.MiddleLine.DrawLine(this.LeftLine.Line.PointCount);

                            // A synthetic move at the stored cursor redraws the rubber bands from
                            // the new last vertex.
                            OnMouseMove(1, Shift, MousePoint.X, MousePoint.Y);
                        }

                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 F9/ESC(ESCAPE)/DEL(DELETE) 后删除/撤销点 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 F9/ESC(ESCAPE)/DEL(DELETE) 后删除/撤销点 时异常信息结束");
                    }
                    
                }
                else if (keyCode == (int)Keys.Back)
                {
                    // Backspace discards the whole drawing without saving. Each model is cleared
                    // and reinitialised, drawing stops, and the Enter count restarts at 0.
                    try
                    {
                        this.MiddleLine.Dissvoe();
                        this.MiddleLine.Init();
                        this.LeftLine.Dissvoe();
                        this.LeftLine.Init();
                        this.RightLine.Dissvoe();
                        this.RightLine.Init();

                        this.PointElement = new List<IElement>();
                        IsDrawing = false;
                        IsEnterClickNum = 0;
                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 BACKSPACE 后清除绘制的图形 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 BACKSPACE 后清除绘制的图形 时异常信息结束");
                    }
                    
                }
                else if (keyCode == (int)Keys.Space)
                {
                    try
                    {
                        // Space switches to panning for as long as it is held, and OnKeyUp
                        // restores drawing.
                        if (!IsSpaceDown)
                        {
                            base.Deactivate();
                            IsSpaceDown = true;
                        }
                        m_cursor = Cursors.Hand;
                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 SPACEBAR 后移动地图 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 SPACEBAR 后移动地图 时异常信息结束");
                    }
                    
                }
                else if (keyCode == (int)Keys.D9)
                {
                    try
                    {
                        // Sensitivity is held between 0.05 and 0.5, and the recognition tick is
                        // rerun at the new value.
                        if (drawParam.ToloranceScale > 0.05)
                        {
                            drawParam.ToloranceScale -= 0.05;
                            autoDistinguishTimer.Stop();
                            autoDistinguishTimer.Start();
                        }
                        else
                        {
                            // At or below 0.05, the value is pinned and recognition is not rerun.
                            drawParam.ToloranceScale = 0.05;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 9 后减小识别灵敏度 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 9 后减小识别灵敏度 时异常信息结束");
                    }
                    
                }
                else if (keyCode == (int)Keys.D0)
                {
                    try
                    {
                        // 0 raises sensitivity by 0.05. At 0.5 or above the value is pinned. Both
                        // paths rerun recognition at once.
                        if (drawParam.ToloranceScale < 0.5)
                        {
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
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 0 后增加识别灵敏度 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 0 后增加识别灵敏度 时异常信息结束");
                    }
                    
                }
                else if (keyCode == (int)Keys.ControlKey)
                {
                    try
                    {
                        // Only the first Ctrl press creates the label; auto-repeat presses are
                        // ignored until release. Map wheel zoom is turned off so that Ctrl+wheel
                        // reaches the width handler.
                        if (!IsCtrlDown)
                        {
                            (this.m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = false;
                            (this.m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = false;
                            this.DrawTextElement(pPoint, ref TextElement);
                            IsCtrlDown = true;
                        }

                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 Ctrl键后调整双线宽度 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 Ctrl键后调整双线宽度 时异常信息结束");
                    }
                    
                }
                else if (keyCode == (int)Keys.ShiftKey)
                {
                    // Shift is read in two places. The wheel handler uses it to change
                    // sensitivity. DrawPointExe uses it to finish the drawing when a new end lands
                    // on an existing line.
                    IsShiftDown = true;

                }
                else if (keyCode == (int)Keys.Enter)
                {
                    try
                    {
                        // Enter does nothing while the middle line has fewer than two vertices.
                        if (this.MiddleLine.Line.PointCount > 1)
                        {
                            // The first Enter only ends rubber-banding, which enables vertex
                            // editing. The second Enter saves.
                            if (IsEnterClickNum == 0)
                            {
                                IsEnterClickNum++;

                                IsDrawing = false;
                            }
                            else if (IsEnterClickNum == 1)
                            {
                                DrawComplete();
                                IsEnterClickNum = 0;

                                // The saved drawing's picked vertex is forgotten, so the next
                                // pause starts with no pick.
                                SnapElementPointIndex = -1;
                                SnapElementPointLine = 0;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 ENTER 键后保存 时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 ENTER 键后保存 时异常信息结束");
                    }
                    
                }
                else if (keyCode == (int)Keys.Insert)
                {
                    try
                    {
                        // Insert acts only when no vertex is picked. The angle below reads the
                        // first two middle vertices, so at least two must exist.
                        if (SnapElementPointIndex == -1)
                        {
                            SnapElementPointIndex = this.SnapElement(pPoint);

                            // Inserts the cursor point after the nearest middle vertex when its
                            // direction agrees in sign with the first segment, and before it
                            // otherwise. The same point is inserted into all three lines, which
                            // keeps the indices aligned.
                            double pMainLineAngle = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(0), this.MiddleLine.Line.get_Point(1));

                            if (SnapElementPointIndex != -1)
                            {
                                IPoint pSnapPoint = this.MiddleLine.Line.get_Point(SnapElementPointIndex);
                                double pAngle = GeometryOperations.getAngle(pSnapPoint, pPoint);

                                if ((pMainLineAngle > 0 && pAngle > 0) || ((pMainLineAngle < 0 && pAngle < 0)))
                                {
                                    SnapElementPointIndex = SnapElementPointIndex + 1;
                                }
                                IPointCollection pPointCollection = new PolylineClass();
                                pPointCollection.AddPoint(pPoint);

                                this.MiddleLine.Line.InsertPointCollection(SnapElementPointIndex, pPointCollection);
                                this.LeftLine.Line.InsertPointCollection(SnapElementPointIndex, pPointCollection);
                                this.RightLine.Line.InsertPointCollection(SnapElementPointIndex, pPointCollection);

                                // The inserted vertex stays picked on the middle line. It follows
                                // the cursor while drawing is paused, and the next click fixes it.
                                this.SnapElementPointLine = 0;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("画双线时键盘按下 INS(INSERT) 键后增加点时异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug("画双线时键盘按下 INS(INSERT) 键后增加点时异常信息结束");
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线时键盘操作 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线时键盘操作 时异常信息结束");
            }
        }
        public override void OnKeyUp(int keyCode, int Shift)
        {
            // Clears the global key first, so the wheel handler stops treating Ctrl as held.
            Platform.Instance.SetCurrentKeyDown(-1);
            base.OnKeyUp(keyCode, Shift);

            if (keyCode == (int)Keys.Space)
            {
                if (this.IsSpaceDown)
                {
                    // Releasing Space redraws the view and reactivates this tool through
                    // base.OnClick, which undoes the base.Deactivate done on the press.
                    m_hookHelper.ActiveView.Refresh();
                    base.OnClick();
                    this.IsSpaceDown = false;

                    m_cursor = Cursors.Cross;
                }
            }
            if (keyCode == (int)Keys.ControlKey)
            {
                // Map wheel zoom comes back only when not drawing; during drawing, IsDrawing keeps
                // it off.
                if (!IsDrawing)
                {
                    (this.m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = true;
                    (this.m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = true;
                }
                
                this.DelElement(ref TextElement);
                IsCtrlDown = false;
            }
            else if (keyCode == (int)Keys.ShiftKey)
            {
                IsShiftDown = false;
            }
        }
        //鼠标
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            try
            {
                // Any press clears IsAuto; a right click sets it again through F7.
                IsAuto = false;

                if (this.IsSpaceDown)
                {
                    // During Space panning, the press goes to panTool.
                    base.Deactivate();
                    panTool.OnMouseDown(1, Shift, X, Y);
                    return;
                }

                if (Button == 1)
                {
                    IPoint p = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

                    if (this.snapEnv != null)
                    {
                        // Snaps p in place to the editor's snap agents before it is used.
                        this.snapEnv.SnapPoint(p);
                    }

                    // With vertices present and drawing paused, the first click picks the nearest
                    // vertex and the next click moves it to p.
                    if (this.MiddleLine.Line.PointCount > 0 && !IsDrawing)
                    {

                        if (SnapElementPointIndex == -1)
                        {
                            SnapElementPointIndex = this.SnapElement(p, out SnapElementPointLine);
                        }
                        else
                        {
                            if (SnapElementPointLine == 0)
                            {
                                // Moving a middle vertex rebuilds both side vertices at plus and
                                // minus Width/2 across the heading of the incoming segment, or of
                                // the outgoing segment for vertex 0. Example: Width 10 puts them 5
                                // units either side of p.
                                this.MiddleLine.Line.UpdatePoint(SnapElementPointIndex, p);

                                double angle1ss = 0;
                                if (SnapElementPointIndex == 0)
                                {
                                    angle1ss = GeometryOperations.getAngle(p, this.MiddleLine.Line.get_Point(SnapElementPointIndex + 1));
                                }
                                else
                                {
                                    angle1ss = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(SnapElementPointIndex - 1), p);
                                }

                                this.LeftLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(p, drawParam.Width * 0.5, -angle1ss));
                                this.RightLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(p, drawParam.Width * -0.5, -angle1ss));

                                this.MiddleLine.RefreshPoint(SnapElementPointIndex);
                                this.LeftLine.RefreshPoint(SnapElementPointIndex);
                                this.RightLine.RefreshPoint(SnapElementPointIndex);
                            }
                            else if (SnapElementPointLine == 1)
                            {
                                // A side vertex moves alone; the middle line and the other side
                                // keep their positions.
                                this.LeftLine.Line.UpdatePoint(SnapElementPointIndex, p);
                                this.LeftLine.RefreshPoint(SnapElementPointIndex);
                            }
                            else if (SnapElementPointLine == -1)
                            {
                                this.RightLine.Line.UpdatePoint(SnapElementPointIndex, p);
                                this.RightLine.RefreshPoint(SnapElementPointIndex);
                            }
                            
                            SnapElementPointIndex = -1;

                            // Drawing stays paused, so the next Enter saves the edited lines.
                            IsDrawing = false;
                        }


                    }
                    else
                    {
                        // Wider detected widths use larger pointer spacing: under 10 gives 15..40
                        // px, over 15 gives 30..80 px, and 10..15 keeps the previous values.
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

                        if (this.MiddleLine.Line.PointCount > 0)
                        {
                            IPoint LastPoint = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1);
                            // An exact repeat of the last vertex is ignored before the length
                            // test.
                            if (LastPoint.X == p.X && LastPoint.Y == p.Y)
                            {
                                return;
                            }

                             IPolyline checkPolyline = new PolylineClass();                            
                            checkPolyline.FromPoint = p;
                            checkPolyline.ToPoint = LastPoint;
                            // Points closer than 3 map units to the last vertex are ignored, which
                            // prevents zero-length segments.
                            if (checkPolyline.Length < 3)
                            {
                                return;
                            }
                        }
                        // The -1 left by a rejected detection becomes the default width of 10.
                        if (TempWidht == -1)
                        {
                            TempWidht = 10;
                        }

                        // Drawing adds the vertex. If no middle vertex exists afterwards, the
                        // press ends here. Otherwise drawing is on, which also turns off map wheel
                        // zoom.
                        Drawing(p);
                        if (MiddleLine.Line.PointCount > 0)
                            IsDrawing = true;
                        else
                            return;
                        // The look-ahead distance equals the length of the segment just drawn,
                        // rounded down. Example: a 42.7-unit segment probes 42 units ahead; after
                        // the first vertex, the probe distance is 100.
                        if (this.MiddleLine.Line.PointCount > 1)
                        {
                            IPoint variablePoint1 = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 2);
                            IPoint variablePoint2 = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1);
                            double angle = 0;
                            
                               angle = GeometryOperations.getAngle(variablePoint1, variablePoint2);
                            IPolyline pPolyline = new PolylineClass();
                            pPolyline.FromPoint = variablePoint2;
                            pPolyline.ToPoint = variablePoint1;
                            MoveMapExtent(X, Y, (int)Math.Floor(pPolyline.Length));
                        }
                        else
                        {
                            MoveMapExtent(X, Y, 100);
                        }

                    }
                }
                else if (Button == 2)
                {
                    // A right click acts as F7 and places the vertex at the detected centre.
                    OnKeyDown((int)Keys.F7, Shift);
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线时 鼠标点击后 异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线时 鼠标点击后 异常信息结束");
            }
        }
        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            // Reentry guard, because DoEvents and the synthetic OnMouseMove calls can re-enter
            // this handler.
            if (isRunning)
                return;
            isRunning = true;
            try
            {
                // While panning, the position is still tracked, so releasing Space leaves a valid
                // MousePoint.
                if (this.IsSpaceDown)
                {
                    panTool.OnMouseMove(1, Shift, X, Y);
                    MousePoint.X = X;
                    MousePoint.Y = Y;
                    return;
                }

                base.OnMouseMove(Button, Shift, X, Y);

                IPoint p = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                if (this.snapEnv != null)
                {
                    this.SnapPoint(this.m_hookHelper.ActiveView, p, this.snapEnv);
                }

                if (this.MiddleLine.Line.PointCount > 0)
                {
                    if (this.IsDrawing)
                    {
                        // Moveing runs before the unchanged-pixel check, so synthetic moves at the
                        // stored position still redraw the rubber bands.
                        Moveing(p);
                        // An unchanged pixel skips the timer restart, so repeated synthetic moves
                        // do not postpone recognition.
                        if (MousePoint.X == X && MousePoint.Y == Y)
                        {
                            return;
                        }
                        MousePoint.X = X;
                        MousePoint.Y = Y;
                        // Restarting the timer debounces recognition: it runs 100 ms after the
                        // cursor stops.
                        autoDistinguishTimer.Stop();
                        autoDistinguishTimer.Dispose();
                        try
                        {
                            autoDistinguishTimer.Start();
                        }
                        catch (Exception ex)
                        {
                            LogAPI.Debug("画双线时 鼠标移动期间 正在绘制时异常，异常信息如下：");
                            LogAPI.Debug(ex);
                            LogAPI.Debug("画双线时 鼠标移动期间 正在绘制时异常信息结束");
                            System.Windows.Forms.Application.DoEvents();
                            autoDistinguishTimer.Start();
                        }
                        // DoEvents lets pending paint and timer messages run during the move; the
                        // isRunning guard blocks re-entry from them.
                        System.Windows.Forms.Application.DoEvents();

                        // Edge scrolling. The timer runs while the cursor is within
                        // MapBorderDistance pixels of any view edge and stops once it leaves.
                        // IsStart limits this to one Start call per move.
                        if (AllowMoveMap)
                        {
                            IEnvelope pEnvelope = this.m_hookHelper.ActiveView.Extent;
                            int MapWidth = 0;
                            int MapHeight = 0;
                            (this.m_hookHelper.Hook as IMapControlDefault).FromMapPoint(new PointClass { X = pEnvelope.XMax, Y = pEnvelope.YMin }, ref MapWidth, ref MapHeight);


                            bool IsStart = false;
                            System.Windows.Forms.Application.DoEvents();
                            //地图如果快要缩小到仅含有起点和终点，并且屏幕没停止在起点或终点，滚动立不要动
                            if (X < MapBorderDistance)
                            {
                                if (!IsStart)
                                {
                                    timer.Start();
                                }
                                IsStart = true;
                            }
                            if (Y < MapBorderDistance)
                            {
                                if (!IsStart)
                                {
                                    timer.Start();
                                }
                                IsStart = true;
                            }
                            if (Math.Abs(MapWidth - X) < MapBorderDistance)
                            {
                                if (!IsStart)
                                {
                                    timer.Start();
                                }
                                IsStart = true;
                            }

                            if (Math.Abs(MapHeight - Y) < MapBorderDistance)
                            {
                                if (!IsStart)
                                {
                                    timer.Start();
                                }
                                IsStart = true;
                            }
                            if (!IsStart)
                            {
                                timer.Stop();
                                IsStart = false;
                            }
                        }
                    }
                    else
                    {
                        // While paused, the cursor is stored and, if a vertex is picked, it is
                        // previewed below.
                        MousePoint.X = X;
                        MousePoint.Y = Y;

                        // While drawing is paused, a picked vertex follows the cursor as a live
                        // preview until the next click fixes it.
                        if (SnapElementPointIndex != -1)
                        {
                            if (SnapElementPointLine == 0)
                            {
                                this.MiddleLine.Line.UpdatePoint(SnapElementPointIndex, p);

                                double angle1ss = 0;
                                if (SnapElementPointIndex == 0)
                                {
                                    angle1ss = GeometryOperations.getAngle(p, this.MiddleLine.Line.get_Point(SnapElementPointIndex + 1));
                                }
                                else
                                {
                                    angle1ss = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(SnapElementPointIndex - 1), p);
                                }

                                this.LeftLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(p, drawParam.Width * 0.5, -angle1ss));
                                this.RightLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(p, drawParam.Width * -0.5, -angle1ss));

                                this.MiddleLine.RefreshPoint(SnapElementPointIndex);
                                this.LeftLine.RefreshPoint(SnapElementPointIndex);
                                this.RightLine.RefreshPoint(SnapElementPointIndex);
                            }
                            else if (SnapElementPointLine == 1)
                            {
                                this.LeftLine.Line.UpdatePoint(SnapElementPointIndex, p);
                                this.LeftLine.RefreshPoint(SnapElementPointIndex);
                            }
                            else if (SnapElementPointLine == -1)
                            {
                                this.RightLine.Line.UpdatePoint(SnapElementPointIndex, p);
                                this.RightLine.RefreshPoint(SnapElementPointIndex);
                            }

                            autoDistinguishTimer.Stop();
                            autoDistinguishTimer.Dispose();
                            try
                            {
                                autoDistinguishTimer.Start();
                            }
                            catch (Exception ex)
                            {
                                LogAPI.Debug("画双线时 鼠标移动期间 未在绘制时异常，异常信息如下：");
                                LogAPI.Debug(ex);
                                LogAPI.Debug("画双线时 鼠标移动期间 未在绘制时异常信息结束");
                                System.Windows.Forms.Application.DoEvents();
                                autoDistinguishTimer.Start();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线时 鼠标移动时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线时 鼠标移动时异常信息结束");
            }
            finally
            {
                isRunning = false;
            }
        }
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            // Middle-button releases are ignored. Other releases go to panTool during Space
            // panning and to the base tool otherwise.
            if (Button == 4)
            {
            }
            else
            {
                if (this.IsSpaceDown)
                {
                    panTool.OnMouseUp(Button, Shift, X, Y);
                }
                else
                {
                    base.OnMouseUp(Button, Shift, X, Y);
                }
            }
        }
        
        //双线绘制操作
        public void DrawComplete()
        {
            // Two edge features, plus two closing segments when IsAutoClose is set, are created in
            // one edit operation so a single undo removes them all. The operation starts after the
            // checks, so an early return leaves none open.
            try
            {

                // Each side line needs at least two vertices to form a polyline feature.
                if (this.LeftLine.Line.PointCount < 2 || this.RightLine.Line.PointCount < 2)
                {
                    return;
                }

                IFeatureLayer pLayer = this.m_editor.TargetLayer as IFeatureLayer;
                if (pLayer == null)
                    return;
                IFeatureClass pFeatureClass = pLayer.FeatureClass;
                if (pFeatureClass == null)
                    return;

                m_editor.StartOperation();
                IFeatureSelection pFeatureSelection = pLayer as IFeatureSelection;
                // Clearing the selection first leaves only the new features selected afterwards.
                pFeatureSelection.Clear();

                IFeature pFeature = pFeatureClass.CreateFeature();
                // Each side line becomes its own feature; the middle line is not stored.
                pFeature.Shape = this.LeftLine.Line as IGeometry;
                pFeature.Store();
                m_hookHelper.ActiveView.FocusMap.SelectFeature(pLayer, pFeature);

                pFeature = pFeatureClass.CreateFeature();
                pFeature.Shape = this.RightLine.Line as IGeometry;
                pFeature.Store();
                m_hookHelper.ActiveView.FocusMap.SelectFeature(pLayer, pFeature);

                // With IsAutoClose set, two more features are stored: one joins the left and right
                // start points, the other the left and right end points.
                if (drawParam.IsAutoClose)
                {
                    IPointCollection pPointCollection = new PolylineClass();
                    pPointCollection.AddPoint((this.LeftLine.Line as IPolyline).FromPoint);
                    pPointCollection.AddPoint((this.RightLine.Line as IPolyline).FromPoint);
                    pFeature = pFeatureClass.CreateFeature();
                    pFeature.Shape = pPointCollection as IGeometry;
                    pFeature.Store();
                    m_hookHelper.ActiveView.FocusMap.SelectFeature(pLayer, pFeature);

                    pPointCollection = new PolylineClass();
                    pPointCollection.AddPoint((this.LeftLine.Line as IPolyline).ToPoint);
                    pPointCollection.AddPoint((this.RightLine.Line as IPolyline).ToPoint);
                    pFeature = pFeatureClass.CreateFeature();
                    pFeature.Shape = pPointCollection as IGeometry;
                    pFeature.Store();
                    m_hookHelper.ActiveView.FocusMap.SelectFeature(pLayer, pFeature);
                }

                m_editor.StopOperation("画线物边界线");

                // Once the operation is stopped, the graphics and line models are cleared for the
                // next drawing.
                DelElement(ref element);
                this.PointElement = new List<IElement>();
                this.LeftLine.Dissvoe();
                this.RightLine.Dissvoe();
                this.MiddleLine.Dissvoe();
                this.MiddleLine.Init();
                this.RightLine.Init();
                this.LeftLine.Init();

                // Background and selection are refreshed so the stored features and their
                // selection appear.
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewBackground, null, m_hookHelper.ActiveView.Extent);
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, m_hookHelper.ActiveView.Extent);

                // -1 marks "no detected width", and the next click resets it to 10.
                this.TempWidht = -1;
                this.TempCenterPoint = null;
                IsChangedWidth = false;
                IsDrawing = false;

                //双击清楚界面上另外两个（中线不绘制） 避免下次绘制时追踪轨迹
                base.OnDblClick();

            }
            catch (Exception ex)
            {
                LogAPI.Debug("双线绘画完毕(执行函数DrawComplete)时 异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("双线绘画完毕(执行函数DrawComplete)时 异常信息结束");
                m_editor.AbortOperation();
                MessageHelper.ShowError(ex.Message);
            }
        }
        

        /// <summary>
        /// Rebuilds the line models without calling Init and detaches the wheel and timer handlers.
        /// OnClick must run again before the tool is used.
        /// </summary>
        public override bool Deactivate()
        {
            // The parameter window is closed together with the tool.
            if (paramFrm != null)
            {
                paramFrm.Close();
                paramFrm = null;
            }

            this.MiddleLine.Dissvoe();
            this.LeftLine.Dissvoe();
            this.RightLine.Dissvoe();

            this.MiddleLine = new Model.LineModel(this.m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSDash, 0.5);
            this.LeftLine = new Model.LineModel(this.m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSSolid, 1);
            this.RightLine = new Model.LineModel(this.m_hookHelper.ActiveView, esriSimpleLineStyle.esriSLSSolid, 1);

            _MapService.MapContainerMouseWheel -= Platfrom_MapMouseWheel;
            timer.Tick -= timer_Tick;
            timer.Stop();

            autoDistinguishTimer.Tick -= autoDistinguishTimer_Tick;
            autoDistinguishTimer.Stop();

            this.PointElement = new List<IElement>();
            IsDrawing = false;
            IsDeactivate = true;
            return base.Deactivate();
        }
        /// <summary>
        /// Applies a left click at view pixel (X, Y) for F7 and F8. It repeats the button-1 path of
        /// OnMouseDown, except that the point is not passed through the snap environment and the
        /// press does not stop when Drawing adds no vertex.
        /// </summary>
        private void LeftClick(int X, int Y)
        {
            
            IPoint p = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

            if (this.MiddleLine.Line.PointCount > 0 && !IsDrawing)
            {

                if (SnapElementPointIndex == -1)
                {
                    SnapElementPointIndex = this.SnapElement(p, out SnapElementPointLine);
                }
                else
                {
                    if (SnapElementPointLine == 0)
                    {
                        this.MiddleLine.Line.UpdatePoint(SnapElementPointIndex, p);

                        double angle1ss = 0;
                        if (SnapElementPointIndex == 0)
                        {
                            angle1ss = GeometryOperations.getAngle(p, this.MiddleLine.Line.get_Point(SnapElementPointIndex + 1));
                        }
                        else
                        {
                            angle1ss = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(SnapElementPointIndex - 1), p);
                        }

                        this.LeftLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(p, drawParam.Width * 0.5, -angle1ss));
                        this.RightLine.Line.UpdatePoint(SnapElementPointIndex, GeometryOperations.GetPoint(p, drawParam.Width * -0.5, -angle1ss));

                        this.MiddleLine.RefreshPoint(SnapElementPointIndex);
                        this.LeftLine.RefreshPoint(SnapElementPointIndex);
                        this.RightLine.RefreshPoint(SnapElementPointIndex);
                    }
                    else if (SnapElementPointLine == 1)
                    {
                        this.LeftLine.Line.UpdatePoint(SnapElementPointIndex, p);
                        this.LeftLine.RefreshPoint(SnapElementPointIndex);
                    }
                    else if (SnapElementPointLine == -1)
                    {
                        this.RightLine.Line.UpdatePoint(SnapElementPointIndex, p);
                        this.RightLine.RefreshPoint(SnapElementPointIndex);
                    }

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
                if (this.MiddleLine.Line.PointCount > 0)
                {
                    IPoint LastPoint = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1);
                    if (LastPoint.X == p.X && LastPoint.Y == p.Y)
                    {
                        return;
                    }

                    IPolyline checkPolyline = new PolylineClass();
                    checkPolyline.FromPoint = p;
                    checkPolyline.ToPoint = LastPoint;
                    if (checkPolyline.Length < 3)
                    {
                        return;
                    }
                }
                if (TempWidht == -1)
                {
                    TempWidht = 10;
                }
                Drawing(p);
                if (MiddleLine.Line.PointCount > 0)
                    IsDrawing = true;
                if (this.MiddleLine.Line.PointCount > 1)
                {

                    IPoint variablePoint1 = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 2);
                    IPoint variablePoint2 = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1);
                    double angle = 0;
                    
                        angle = GeometryOperations.getAngle(variablePoint1, variablePoint2);
                    
                    IPolyline pPolyline = new PolylineClass();
                    pPolyline.FromPoint = variablePoint2;
                    pPolyline.ToPoint = variablePoint1;
                    MoveMapExtent(X, Y, (int)Math.Floor(pPolyline.Length));
                }
                else
                {
                    MoveMapExtent(X, Y, 100);
                }

            }
        }

        /// <summary>
        /// Extends a ray from pointStart through pointEnd to the edge of targetGeo's envelope,
        /// intersects it with targetGeo and returns the crossing nearest pointEnd, or null when
        /// there is none. Example: start (0,0), end (10,5) and envelope XMax 100 give slope 0.5 and
        /// a ray to (100,50). When both X values match, the ray runs to the envelope's YMin.
        /// </summary>
        private IPoint GetIntersectPoint(IPoint pointStart, IPoint pointEnd, IGeometry targetGeo)
        {
            IPolyline polyline = new PolylineClass();
            IPointCollection polylineclt = (IPointCollection)polyline;
            if (pointStart.X == pointEnd.X)
            {
                double y = targetGeo.Envelope.YMin;
                polylineclt.AddPoint(pointStart);
                polylineclt.AddPoint(new PointClass { X = pointEnd.X, Y = y });
            }
            else
            {
                double x = (pointEnd.X > pointStart.X) ? targetGeo.Envelope.XMax : targetGeo.Envelope.XMin;
                double k = (pointStart.Y - pointEnd.Y) / (pointStart.X - pointEnd.X);
                double y = pointStart.Y - (pointStart.X - x) * k;
                polylineclt.AddPoint(pointStart);
                polylineclt.AddPoint(new PointClass { X = x, Y = y });
            }
            ITopologicalOperator geoOper = targetGeo as ITopologicalOperator;
            IGeometry geo = geoOper.Intersect(polyline, esriGeometryDimension.esriGeometry0Dimension);//交集点
            return GetMinDisPoint(geo, pointEnd);
        }
        /// <summary>
        /// Returns null for an empty intersection; otherwise it returns the point of geometry
        /// nearest to pointEnd.
        /// </summary>
        private IPoint GetMinDisPoint(IGeometry geometry, IPoint pointEnd)
        {
            if (!geometry.IsEmpty)
            {
                IProximityOperator oper = geometry as IProximityOperator;
                return oper.ReturnNearestPoint(pointEnd, esriSegmentExtension.esriExtendAtFrom);//距离终点最近点
            }
            return null;
        }

        //镇压鼠标滚轮事件
        private void Platfrom_MapMouseWheel(object sender, MouseEventArgs e)
        {
            if (IsDeactivate)
                return;

            // Until OnClick has created the settings, the event is ignored.
            if (drawParam != null)
            {
                // Wheel handling: Ctrl changes the width, Shift changes the sensitivity, and
                // otherwise normal map zoom is restored.
                if (Platform.Instance.GetCurrentKeyDown() == (int)Keys.ControlKey)
                {
                    IPoint pPoint = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(MousePoint.X, MousePoint.Y);
                    // A downward notch applies only while Width is positive, so Width stops at 0.
                    if (e.Delta > 0)
                    {
                        this.drawParam.Width += 0.5;
                    }
                    else if (e.Delta < 0 && this.drawParam.Width > 0)
                    {
                        this.drawParam.Width -= 0.5;
                    }


                    // Width steps by 0.5 per wheel notch and also resets the recognition tolerance
                    // by width band. Example: 15 gives 0.2, and 35 gives 0.4. The later ifs
                    // override the earlier ones, so the order matters.
                    int widthtemp = (int)Math.Abs(drawParam.Width);
                    // A width under 1 truncates to 0 and returns here, leaving the tolerance,
                    // label and rubber band unchanged. Example: 9.5 truncates to 9 and sets
                    // tolerance 0.1.
                    if (widthtemp == 0)
                        return;

                    if (widthtemp < 10)
                    {
                        drawParam.ToloranceScale = 0.1;
                    }
                    if (widthtemp == 10)
                    {
                        drawParam.ToloranceScale = 0.15;
                    }
                    if (widthtemp > 10 && widthtemp < 20)
                    {
                        drawParam.ToloranceScale = 0.2;
                    }
                    if (widthtemp == 20)
                    {
                        drawParam.ToloranceScale = 0.25;
                    }
                    if (widthtemp > 20)
                    {
                        drawParam.ToloranceScale = 0.3;
                    }
                    if (widthtemp > 30)
                    {
                        drawParam.ToloranceScale = 0.4;
                    }
                    if (widthtemp > 40)
                    {
                        drawParam.ToloranceScale = 0.5;
                    }

                    IsChangedWidth = true;
                    DrawTextElement(pPoint, ref TextElement);

                    // Redraws the pair around the cursor at the new width.
                    Moveing(pPoint, IsChangedWidth);
                }
                else
                {
                    if (IsShiftDown)
                    {
                        if (e.Delta > 0)
                        {
                            // Shift+wheel reuses the 0 and 9 key branches to change sensitivity.
                            OnKeyDown((int)Keys.D0, 0);
                        }
                        if (e.Delta < 0)
                        {
                            OnKeyDown((int)Keys.D9, 0);
                        }
                        // P matches no key branch, so this call only turns off map wheel zoom and
                        // records P as the current key.
                        OnKeyDown((int)Keys.P, 0);
                    }
                    else
                    {
                        (this.m_hookHelper.Hook as IMapControlDefault).AutoMouseWheel = true;
                        (this.m_hookHelper.Hook as IMapControlDefault).AutoKeyboardScrolling = true;
                    }
                }
            }
        }


        /// <summary>
        /// After a vertex is added, this predicts the next band position pWidth map units ahead,
        /// refines it by image recognition, pans the map if that point is near an edge, and moves
        /// the cursor there. For automatic placement it also tests the candidate and chains the
        /// next vertex. It needs at least one middle vertex.
        /// </summary>
        private void MoveMapExtent(int X, int Y, int pWidth)
        {
            IPoint p = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
            IPoint CenterPoint = new PointClass { X = this.m_hookHelper.ActiveView.Extent.XMax - (this.m_hookHelper.ActiveView.Extent.Width / 2), Y = this.m_hookHelper.ActiveView.Extent.YMax - (this.m_hookHelper.ActiveView.Extent.Height / 2) };
            IPoint p1 = new PointClass { X = this.m_hookHelper.ActiveView.Extent.XMax, Y = this.m_hookHelper.ActiveView.Extent.YMin };

            int xtemp = 0;
            int ytemp = 0;
            // xtemp and ytemp become the view's width and height in pixels.
            this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(p1, out xtemp, out ytemp);
            System.Drawing.Point p2 = _MapService.PointToScreen(new System.Drawing.Point(xtemp, ytemp));
            System.Drawing.Point p3 = _MapService.PointToScreen(new System.Drawing.Point(0, 0));

            IPoint resultPoint = p;

            double angle = 0;
            if (this.MiddleLine.Line.PointCount > 1)
            {
                angle = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 2), this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1));

            }

            // Map units per pixel. Example: a 1000-unit-wide extent over 500 pixels gives 2.
            double xscale = this.m_hookHelper.ActiveView.Extent.Width / xtemp;
            double yscale = this.m_hookHelper.ActiveView.Extent.Height / ytemp;

            IPoint pointMid = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1);
            IPoint pointresult = GeometryOperations.GetPoint(pointMid, pWidth, 90 - angle);
            IPoint point1 = null;
            IPoint point2 = null;

            IPolyline pLine1 = null;
            IPolyline pLine2 = null;
            IPolyline pLine3 = null;

            IPolyline pTempLine = new PolylineClass();
            // Recognition runs only from the second vertex on. With one vertex, the unrefined
            // probe point is used.
            if (this.MiddleLine.Line.PointCount > 1)
            {
                double width = 0;
                if (this.MiddleLine.Line.PointCount > 0)
                {
                    pTempLine.FromPoint = this.LeftLine.Line.get_Point(this.LeftLine.Line.PointCount - 1);
                    pTempLine.ToPoint = this.RightLine.Line.get_Point(this.RightLine.Line.PointCount - 1);
                    width = pTempLine.Length;
                }

                point1 = GeometryOperations.GetPoint(pointMid, pWidth, 90 - angle);
                // The probe point lies pWidth map units ahead of the last vertex along the segment
                // direction. A second probe 10% further is tried only when the first detected
                // width differs from the current spacing by more than 4 units.
                pLine2 = (IPolyline)AutoDistinguish3(angle: 0, pPoint: point1);
                if (Math.Abs(pLine2.Length - width) > 4)
                {
                    point2 = GeometryOperations.GetPoint(pointMid, pWidth + pWidth * 0.1, 90 - angle);
                    pLine3 = (IPolyline)AutoDistinguish3(angle: 0, pPoint: point2);

                    //对比取宽度最为接近的 
                    if (Math.Abs(pLine2.Length - width) < Math.Abs(pLine3.Length - width))
                    {
                        pointresult = point1;
                        pLine1 = pLine2;
                    }
                    else
                    {
                        pointresult = point2;
                        pLine1 = pLine3;
                    }
                }
                else
                {//点1合适，直接给结果赋值
                    pointresult = point1;
                    pLine1 = pLine2;
                }

                // With IsAutoStep set, the chosen band's midpoint becomes TempCenterPoint, and its
                // two edges and centre are marked on the map.
                if (drawParam.IsAutoStep)
                {
                    TempCenterPoint = new PointClass();
                    TempCenterPoint.X = pLine1.FromPoint.X - (pLine1.FromPoint.X - pLine1.ToPoint.X) / 2;
                    TempCenterPoint.Y = pLine1.FromPoint.Y - (pLine1.FromPoint.Y - pLine1.ToPoint.Y) / 2;
                    TempCenterPoint.SpatialReference = pLine1.SpatialReference;

                    IPointCollection pPointCollection = new PolylineClass();
                    pPointCollection.AddPoint(pLine1.FromPoint);
                    pPointCollection.AddPoint(TempCenterPoint);
                    pPointCollection.AddPoint(pLine1.ToPoint);
                    DrawPoint(pPointCollection);
                }
            }

            int MapWidth = 0;
            int MapHeight = 0;
            this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(pointresult, out MapWidth, out MapHeight);
            // When the next probe point falls within 50 px of a view edge, the map is recentred at
            // least half a view width along the heading, so the following probe stays on the
            // image.
            if (MapWidth - 50 < 0 || MapWidth + 50 > xtemp)
            {
                double X1 = 0;
                if (MapWidth - 50 < 0)
                {
                    // The pixel overshoot is converted to map units. Example: a probe at pixel 20
                    // with xscale 2 gives (50 - 20) * 2 = 60, which is raised to half the view
                    // width if smaller.
                    X1 = Math.Abs(MapWidth - 50) * xscale;
                }
                else if (MapWidth + 50 > xtemp)
                {
                    X1 = (MapWidth + 50 - xtemp) * xscale;
                }
                if (X1 < this.m_hookHelper.ActiveView.Extent.Width / 2)
                {
                    X1 = this.m_hookHelper.ActiveView.Extent.Width * 0.5;
                }

                // A non-zero heading moves the view centre X1 along the heading. Heading 0, which
                // includes the one-vertex case, centres on the clicked point and sends a synthetic
                // move to redraw.
                if (angle != 0)
                {
                    p = GeometryOperations.GetPoint(CenterPoint, X1, 90 - angle);
                    (this.m_hookHelper.Hook as IMapControl2).CenterAt(p);
                }
                else
                {
                    (this.m_hookHelper.Hook as IMapControl2).CenterAt(p);
                    OnMouseMove(1, 0, MousePoint.X + 1, MousePoint.Y + 1);
                }

            }
            // The same recentring for the top and bottom edges, with pixel heights converted by
            // yscale.
            if (MapHeight < 50 || MapHeight + 50 > ytemp)
            {
                double Y1 = 0;
                if (MapHeight - 50 < 0)
                {
                    Y1 = Math.Abs(MapHeight - 50) * yscale;
                    if (Y1 < this.m_hookHelper.ActiveView.Extent.Height / 2)
                    {
                        Y1 = this.m_hookHelper.ActiveView.Extent.Height * 0.5;
                    }
                }
                else if (MapHeight + 50 > ytemp)
                {
                    Y1 = (MapHeight + 50 - ytemp) * yscale;
                    if (Y1 < this.m_hookHelper.ActiveView.Extent.Height / 2)
                    {
                        Y1 = this.m_hookHelper.ActiveView.Extent.Height * 0.5;
                    }
                }
                if (angle != 0)
                {
                    p = GeometryOperations.GetPoint(CenterPoint, Y1, 90 - angle);
                    (this.m_hookHelper.Hook as IMapControl2).CenterAt(p);
                }
                else
                {
                    (this.m_hookHelper.Hook as IMapControl2).CenterAt(p);
                    OnMouseMove(1, 0, MousePoint.X + 1, MousePoint.Y + 1);
                }
            }



            if (pointresult != null)
            {
                int MapX = 0;
                int MapY = 0;
                this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(pointresult, out MapX, out MapY);
                System.Drawing.Point p4 = _MapService.PointToScreen(new System.Drawing.Point(MapX, MapY));


                // Stored after any panning, so MousePoint is the probe's pixel in the current
                // view.
                MousePoint.X = MapX;
                MousePoint.Y = MapY;

                if (drawParam.IsAutoStep)
                {
                    // Moves the real cursor onto the predicted point, so the next F7 or click acts
                    // where the probe landed.
                    SetCursorPos(p4.X, p4.Y);
                }
                // Chaining needs auto tracking, auto step, and a placement that came from F7.
                if (drawParam.IsAutoTrack && IsAuto && drawParam.IsAutoStep)
                {
                    this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.TempCenterPoint, out MapWidth, out MapHeight);
                    this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(pointMid, out MapWidth, out MapHeight);
                    // Heading from the last vertex to the candidate centre, compared below with
                    // the heading of the last segment.
                    double angle1 = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1), this.TempCenterPoint);

                    ITopologicalOperator pTopologicalOperator = this.TempCenterPoint as ITopologicalOperator;
                    // Each grey value is the average of a 3 by 3 block, one around the candidate
                    // centre and one around the last vertex. Each is read from an image clipped to
                    // a buffer of half the detected width.
                    IGeometry pGeometry = pTopologicalOperator.Buffer(pLine1.Length / 2);
                    ImgDistinguish pImgDistinguish = new ImgDistinguish();
                    TilesImage pImg1 = pImgDistinguish.GetImg(pGeometry.Envelope);
                    pImg1.PixelCount = 9;
                    int Grayvalue1 = pImg1.GetGrayValue(TempCenterPoint);

                    pTopologicalOperator = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1) as ITopologicalOperator;
                    pGeometry = pTopologicalOperator.Buffer(pLine1.Length / 2);
                    pImg1 = pImgDistinguish.GetImg(pGeometry.Envelope);
                    pImg1.PixelCount = 9;
                    int Grayvalue2 = pImg1.GetGrayValue(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1));


                    // Integer division. Example: pWidth 40 gives 13, and the retries below probe
                    // 14 units and then 1 unit ahead before the loop condition fails.
                    int newTolerance = pWidth / 3; //范围值是初始值的1/3到1/4之间
                    // A candidate is accepted only when the heading change is under 10 degrees,
                    // the grey values at the candidate centre and the last vertex differ by less
                    // than 25 (30 on sharper turns), and the width is within 30% of the current
                    // pair spacing. Acceptance triggers a synthetic right click, which re-enters
                    // OnKeyDown(F7) and so continues tracking recursively.
                    if (Math.Abs(Math.Abs(angle) - Math.Abs(angle1)) < 10)
                    {
                        if (Math.Abs(Grayvalue1 - Grayvalue2) < 25 && Math.Abs(pLine1.Length - pTempLine.Length) < pTempLine.Length * 0.3)
                        {
                            this.IsAutoTrackPoint = true;
                            this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.TempCenterPoint, out MapWidth, out MapHeight);
                            // The synthetic right click re-enters OnKeyDown(F7), which places the
                            // vertex and calls this method again, so tracking continues until a
                            // test fails or the retries run out.
                            OnMouseDown(2, 0, MapWidth, MapHeight);
                        }
                        else
                        {
                            int countLoop = 0;
                            // Retries at shorter steps, each time subtracting another third of
                            // pWidth. Example: pWidth 90 tries 30 and then stops, because 90-90 <
                            // 3. countLoop caps this at three attempts.
                            while (pWidth - newTolerance >= 3)
                            {
                                countLoop++;
                                newTolerance = newTolerance + pWidth / 3;
                                if (countLoop > 3)
                                {
                                    this.IsAutoTrackPoint = false;
                                    break;
                                }
                                IPoint TempPoint = AutoTrack(X, Y, pWidth - newTolerance);
                                if (TempPoint != null)
                                {
                                    TempCenterPoint = TempPoint;
                                    this.IsAutoTrackPoint = true;
                                    this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.TempCenterPoint, out MapWidth, out MapHeight);
                                    OnMouseDown(2, 0, MapWidth, MapHeight);
                                    break;
                                }
                                this.IsAutoTrackPoint = false;
                            }
                        }
                    }
                    else
                    {
                        if (Math.Abs(Grayvalue1 - Grayvalue2) < 30 && Math.Abs(pLine1.Length - pTempLine.Length) < pTempLine.Length * 0.3)
                        {
                            this.IsAutoTrackPoint = true;
                            this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.TempCenterPoint, out MapWidth, out MapHeight);
                            OnMouseDown(2, 0, MapWidth, MapHeight);
                        }
                        else
                        {
                            // The same retries as above, after the looser grey test used on a
                            // sharper turn.
                            int countLoop = 0;
                            while (pWidth - newTolerance >= 3)
                            {
                                countLoop++;
                                newTolerance = newTolerance + pWidth / 3;
                                if (countLoop > 3)
                                {
                                    this.IsAutoTrackPoint = false;
                                    break;
                                }
                                IPoint TempPoint = AutoTrack(X, Y, pWidth - newTolerance);
                                if (TempPoint != null)
                                {
                                    TempCenterPoint = TempPoint;
                                    this.IsAutoTrackPoint = true;
                                    this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.TempCenterPoint, out MapWidth, out MapHeight);
                                    OnMouseDown(2, 0, MapWidth, MapHeight);
                                    break;
                                }
                                this.IsAutoTrackPoint = false;
                            }
                        }
                    }
                }
            }
        }


        //核心 自动追踪轨迹 得到坐标点
        private IPoint AutoTrack(int X, int Y, int pWidth)
        {
            // Probes pWidth map units ahead of the last vertex, as MoveMapExtent does. From the
            // second vertex on, it marks the detected band and moves the cursor to the probe. It
            // returns the band's midpoint only when auto tracking is on, the heading changes by
            // under 5 degrees, grey values differ by under 25 and the width is within 30% of the
            // current spacing; otherwise it returns null. Errors are logged and rethrown.
            IPoint resultPoint = null;
            try
            {
                IPoint p = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
                IPoint CenterPoint = new PointClass { X = this.m_hookHelper.ActiveView.Extent.XMax - (this.m_hookHelper.ActiveView.Extent.Width / 2), Y = this.m_hookHelper.ActiveView.Extent.YMax - (this.m_hookHelper.ActiveView.Extent.Height / 2) };
                IPoint p1 = new PointClass { X = this.m_hookHelper.ActiveView.Extent.XMax, Y = this.m_hookHelper.ActiveView.Extent.YMin };

                int xtemp = 0;
                int ytemp = 0;
                this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(p1, out xtemp, out ytemp);
                System.Drawing.Point p2 = _MapService.PointToScreen(new System.Drawing.Point(xtemp, ytemp));
                System.Drawing.Point p3 = _MapService.PointToScreen(new System.Drawing.Point(0, 0));

                IPoint mousePoint = p;

                double angle = 0;
                if (this.MiddleLine.Line.PointCount > 1)
                {
                    angle = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 2), this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1));

                }

                double xscale = this.m_hookHelper.ActiveView.Extent.Width / xtemp;
                double yscale = this.m_hookHelper.ActiveView.Extent.Height / ytemp;

                IPoint pointMid = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1);
                IPoint pointresult = null;
                IPoint point1 = null;
                IPoint point2 = null;

                IPolyline pLine1 = null;
                IPolyline pLine2 = null;
                IPolyline pLine3 = null;

                IPolyline pTempLine = new PolylineClass();
                if (this.MiddleLine.Line.PointCount > 1)
                {
                    double width = 0;
                    if (this.MiddleLine.Line.PointCount > 0)
                    {
                        pTempLine.FromPoint = this.LeftLine.Line.get_Point(this.LeftLine.Line.PointCount - 1);
                        pTempLine.ToPoint = this.RightLine.Line.get_Point(this.RightLine.Line.PointCount - 1);
                        width = pTempLine.Length;
                    }

                    point1 = GeometryOperations.GetPoint(pointMid, pWidth, 90 - angle);
                    pLine2 = (IPolyline)AutoDistinguish3(angle: 0, pPoint: point1);
                    if (Math.Abs(pLine2.Length - width) > 4)
                    {
                        point2 = GeometryOperations.GetPoint(pointMid, pWidth + pWidth * 0.1, 90 - angle);
                        pLine3 = (IPolyline)AutoDistinguish3(angle: 0, pPoint: point2);

                        //对比取宽度最为接近的 
                        if (Math.Abs(pLine2.Length - width) < Math.Abs(pLine3.Length - width))
                        {
                            pointresult = point1;
                            pLine1 = pLine2;
                        }
                        else
                        {
                            pointresult = point2;
                            pLine1 = pLine3;
                        }
                    }
                    else
                    {//点1合适，直接给结果赋值
                        pointresult = point1;
                        pLine1 = pLine2;
                    }

                    TempCenterPoint = new PointClass();
                    TempCenterPoint.X = pLine1.FromPoint.X - (pLine1.FromPoint.X - pLine1.ToPoint.X) / 2;
                    TempCenterPoint.Y = pLine1.FromPoint.Y - (pLine1.FromPoint.Y - pLine1.ToPoint.Y) / 2;
                    TempCenterPoint.SpatialReference = pLine1.SpatialReference;

                    IPointCollection pPointCollection = new PolylineClass();
                    pPointCollection.AddPoint(pLine1.FromPoint);
                    pPointCollection.AddPoint(TempCenterPoint);
                    pPointCollection.AddPoint(pLine1.ToPoint);
                    DrawPoint(pPointCollection);
                }

                int MapWidth = 0;
                int MapHeight = 0;

                // pointresult is set only from the second vertex on, so with one vertex the method
                // returns null.
                if (pointresult != null)
                {
                    this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(this.TempCenterPoint, out MapWidth, out MapHeight);
                    int MapX = 0;
                    int MapY = 0;
                    this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(pointresult, out MapX, out MapY);
                    System.Drawing.Point p4 = _MapService.PointToScreen(new System.Drawing.Point(MapX, MapY));

                    this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(pointMid, out MapWidth, out MapHeight);


                    MousePoint.X = MapX;
                    MousePoint.Y = MapY;

                    SetCursorPos(p4.X, p4.Y);

                    if (drawParam.IsAutoTrack)
                    {
                        //检验角度 宽度
                        double angle1 = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1), this.TempCenterPoint);

                        ITopologicalOperator pTopologicalOperator = this.TempCenterPoint as ITopologicalOperator;
                        IGeometry pGeometry = pTopologicalOperator.Buffer(pLine1.Length / 2);
                        ImgDistinguish pImgDistinguish = new ImgDistinguish();
                        TilesImage pImg1 = pImgDistinguish.GetImg(pGeometry.Envelope);
                        pImg1.PixelCount = 9;
                        int Grayvalue1 = pImg1.GetGrayValue(TempCenterPoint);

                        pTopologicalOperator = this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1) as ITopologicalOperator;
                        pGeometry = pTopologicalOperator.Buffer(pLine1.Length / 2);
                        pImg1 = pImgDistinguish.GetImg(pGeometry.Envelope);
                        pImg1.PixelCount = 9;
                        int Grayvalue2 = pImg1.GetGrayValue(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1));

                        //角度判定添加到自动捕捉上(宽度判定为加入自动识别后的宽度 可多次获取此点位的周围的点 最接近双线原来的宽度为宜)

                        if ((Math.Abs(Math.Abs(angle) - Math.Abs(angle1)) < 5))
                        {
                            if ((Math.Abs(Grayvalue1 - Grayvalue2) < 25) && (Math.Abs(pLine1.Length - pTempLine.Length) < pTempLine.Length * 0.3))
                            {
                                resultPoint = this.TempCenterPoint;
                            }
                        }
                    }
                }

                return resultPoint;
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线 自动追踪轨迹 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线 自动追踪轨迹 时异常信息结束");
                // Rethrown, so a failure ends MoveMapExtent's retry loop and reaches the handler
                // of the key or mouse event that started the placement.
                throw ex;
            }
        }

        //识别计时器
        private void autoDistinguishTimer_Tick(object sender, EventArgs e)
        {
            // Runs 100 ms after the cursor stops. Recognition is centred on MousePoint and
            // oriented by the heading from the last vertex to it. With no vertex, the tick returns
            // before the Stop call below, so it fires again on the next interval.
            try
            {
                IPoint p = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(MousePoint.X, MousePoint.Y);

                double angle = 0;

                if (!(this.MiddleLine.Line.PointCount > 0))
                {
                    return;
                }

                angle = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1), p);
                // A NaN heading, as when the cursor sits exactly on the last vertex, falls back to
                // the vertex before it.
                if (Double.IsNaN(angle) && this.MiddleLine.Line.PointCount - 2 > -1)
                {
                    angle = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 2), p);
                }

                if (!Double.IsNaN(angle))
                {
                    // Three scans run, at tolerance t, t+0.05 and t-0.05, and t is then restored.
                    IPolyline pLine1 = (IPolyline)AutoDistinguish(angle: angle);

                    //提示先进入后两条线的比较

                    //中线
                    drawParam.ToloranceScale = drawParam.ToloranceScale + 0.05;
                    IPolyline pMLine1 = (IPolyline)AutoDistinguish(angle: angle);

                    //左线
                    drawParam.ToloranceScale = drawParam.ToloranceScale - 0.1;
                    IPolyline pLLine1 = (IPolyline)AutoDistinguish(angle: angle);

                    drawParam.ToloranceScale = drawParam.ToloranceScale + 0.05;

                    // The reference width is drawParam.Width, or the spacing of the last side
                    // vertices once they exist.
                    double width = this.drawParam.Width;

                    //获取宽度判断依据
                    if (LeftLine.Line.PointCount > 0 && RightLine.Line.PointCount > 0)
                    {
                        IPolyline pTempLine = new PolylineClass();
                        pTempLine.FromPoint = this.LeftLine.Line.get_Point(this.LeftLine.Line.PointCount - 1);
                        pTempLine.ToPoint = this.RightLine.Line.get_Point(this.RightLine.Line.PointCount - 1);
                        width = pTempLine.Length;
                    }

                    //修正范围
                    if (Math.Abs(pLine1.Length - width) < Math.Abs(pMLine1.Length - width))
                    {
                        if (Math.Abs(pLine1.Length - width) > Math.Abs(pLLine1.Length - width))
                        {
                            pLine1 = pLLine1;
                        }
                    }
                    else
                    {
                        if (Math.Abs(pMLine1.Length - width) > Math.Abs(pLLine1.Length - width))
                        {
                            pLine1 = pLLine1;
                        }
                        else
                        {
                            pLine1 = pMLine1;
                        }
                    }

                    //判断捕捉的宽度是否可以 避免宽度突然变窄，如果偏离50%就取消,计算下一个级别的宽度
                    TempWidht = pLine1.Length;

                    // Rejects a detected width outside 50%..150% of drawParam.Width once at least
                    // one segment exists. Example: Width 10 accepts 5..15. TempWidht becomes -1 as
                    // a "no candidate" marker, which the click paths turn back into 10.
                    if ((TempWidht > drawParam.Width + drawParam.Width * 0.5 || TempWidht < drawParam.Width - drawParam.Width * 0.5) && this.MiddleLine.Line.PointCount > 1)
                    {
                        TempWidht = -1;
                        TempCenterPoint = null;

                        try
                        {
                            // The markers of the rejected detection are removed from the view.
                            if (PointElement.Count > 0)
                            {
                                foreach (var pTemp in PointElement)
                                {
                                    this.m_hookHelper.ActiveView.GraphicsContainer.DeleteElement(pTemp);
                                }
                                PointElement = new List<IElement>();
                                this.m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, m_hookHelper.ActiveView.Extent);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogAPI.Debug("画双线期间 定时进行自动识别影像 过程中 图形容器中删除属性后刷新点属性时异常，异常信息如下：");
                            LogAPI.Debug(ex);
                            LogAPI.Debug("画双线期间 定时进行自动识别影像 过程中 图形容器中删除属性后刷新点属性时异常信息结束");
                        }
                    }
                    else
                    {
                        //记录中点
                        TempCenterPoint = new PointClass();
                        // Midpoint of the detected edges. Example: edges at (0,0) and (10,4) give
                        // (5,2).
                        TempCenterPoint.X = pLine1.FromPoint.X - (pLine1.FromPoint.X - pLine1.ToPoint.X) / 2;
                        TempCenterPoint.Y = pLine1.FromPoint.Y - (pLine1.FromPoint.Y - pLine1.ToPoint.Y) / 2;
                        TempCenterPoint.SpatialReference = pLine1.SpatialReference;
                        IPointCollection pPointCollection = new PolylineClass();
                        pPointCollection.AddPoint(pLine1.FromPoint);
                        pPointCollection.AddPoint(TempCenterPoint);
                        pPointCollection.AddPoint(pLine1.ToPoint);
                        DrawPoint(pPointCollection);
                    }
                }

                // Stops itself, so recognition runs once per pause of the cursor.
                autoDistinguishTimer.Stop();

            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 定时进行自动识别影像 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 定时进行自动识别影像 时异常信息结束");
            }
        }


        //图层中捕捉点
        private List<IFeature> Snapping(IPoint pPoint, List<IFeatureLayer> pLayers)
        {
            List<IFeature> pFeatureList = new List<IFeature>();
            try
            {
                // Collects every feature the identify hits at pPoint across the given layers.
                // Failures are logged and give a partial list.
                if (pPoint != null && pLayers != null)
                {
                    foreach (IFeatureLayer pLayer in pLayers)
                    {
                        IIdentify pIDentify = pLayer as IIdentify;
                        if (pIDentify == null)
                            continue;

                        IArray pAry = pIDentify.Identify(pPoint);
                        if (pAry == null)
                            continue;


                        var Count = pAry.Count;
                        for (int j = 0; j < Count; j++)
                        {
                            IRowIdentifyObject pRowIdentifyObject = (IRowIdentifyObject)pAry.get_Element(j);
                            if (pRowIdentifyObject == null)
                                continue;

                            IFeature pFeature = pRowIdentifyObject.Row as IFeature;

                            pFeatureList.Add(pFeature);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 图层中捕捉点 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 图层中捕捉点 时异常信息结束");
            }

            return pFeatureList;
        }
        //选取可见图层
        private List<IFeatureLayer> GetVisibleLayer(IMap pMap, esriGeometryType geoType = esriGeometryType.esriGeometryAny)
        {
            // Walks the map's top-level layers, keeping visible feature layers whose shape type
            // equals geoType and descending into visible composite layers through
            // GetVisibleLayerByGroupLayer. An error is logged, and the layers found so far are
            // returned.
            List<IFeatureLayer> pFeatures = new List<IFeatureLayer>();

            if (pMap == null)
                return pFeatures;

            //获取可见图层
            try
            {
                for (int i = 0; i < pMap.LayerCount; i++)

                {
                    ILayer layr = pMap.get_Layer(i);

                    if (layr is IFeatureLayer)
                    {
                        if ((layr as IFeatureLayer).Visible && (layr as IFeatureLayer).FeatureClass.ShapeType == geoType)
                        {
                            pFeatures.Add(layr as IFeatureLayer);
                        }
                    }
                    else if (layr is ICompositeLayer)
                    {
                        if ((layr as IGroupLayer).Visible == true)
                        {
                            pFeatures.AddRange(GetVisibleLayerByGroupLayer(layr as ICompositeLayer, geoType));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 获取当前地图中可见的矢量图层 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 获取当前地图中可见的矢量图层 时异常信息结束");
            }
            return pFeatures;
        }
        //选取组图层下可见图层
        private List<IFeatureLayer> GetVisibleLayerByGroupLayer(ICompositeLayer pGroupLayer, esriGeometryType geoType = esriGeometryType.esriGeometryAny)
        {
            // A null or empty group gives an empty list.
            List<IFeatureLayer> pFeatures = new List<IFeatureLayer>();

            if (pGroupLayer != null && pGroupLayer.Count > 0)
            {
                for (int i = 0; i < pGroupLayer.Count; i++)
                {
                    ILayer layr = pGroupLayer.get_Layer(i);
                    // Recurses into visible group layers and skips annotation layers.
                    if (layr is IAnnotationLayer)
                        continue;   //标注图层排除
                    else if (layr is IGroupLayer)
                    {
                        if ((layr as IGroupLayer).Visible == true)
                        {
                            pFeatures.AddRange(GetVisibleLayerByGroupLayer(layr as ICompositeLayer, geoType));
                        }
                    }
                    else
                    {
                        if (layr is IFeatureLayer)
                        {
                            if ((layr as IFeatureLayer).Visible && (layr as IFeatureLayer).FeatureClass.ShapeType == geoType)
                            {
                                pFeatures.Add(layr as IFeatureLayer);
                            }
                        }
                    }
                }
            }
            return pFeatures;
        }

        //综合判断 去离散点 捕捉影像
        private IPointCollection AutoDistinguish3(double angle = 0, IPoint pPoint = null)
        {
            // Runs the edge scan three times at ToloranceScale, +0.05 and -0.05 and keeps the
            // result whose length is closest to the current width. The net change to
            // ToloranceScale is zero, so the three adjustments must stay paired or the setting
            // drifts on every call.
            IPolyline pLine1 = (IPolyline)AutoDistinguish(angle: angle, pPoint: pPoint);

            //提示先进入后两条线的比较

            //中线
            drawParam.ToloranceScale = drawParam.ToloranceScale + 0.05;
            IPolyline pMLine1 = (IPolyline)AutoDistinguish(angle: angle, pPoint: pPoint);

            //左线
            drawParam.ToloranceScale = drawParam.ToloranceScale - 0.1;
            IPolyline pLLine1 = (IPolyline)AutoDistinguish(angle: angle, pPoint: pPoint);

            drawParam.ToloranceScale = drawParam.ToloranceScale + 0.05;

            // The reference width is the spacing of the last side vertices once the middle line
            // has a vertex; otherwise it is drawParam.Width.
            double width = this.drawParam.Width;

            //获取宽度判断依据
            if (MiddleLine.Line.PointCount > 0)
            {
                IPolyline pTempLine = new PolylineClass();
                pTempLine.FromPoint = this.LeftLine.Line.get_Point(this.LeftLine.Line.PointCount - 1);
                pTempLine.ToPoint = this.RightLine.Line.get_Point(this.RightLine.Line.PointCount - 1);
                width = pTempLine.Length;
            }
            //修正范围
            if (Math.Abs(pLine1.Length - width) < Math.Abs(pMLine1.Length - width))
            {
                if (Math.Abs(pLine1.Length - width) > Math.Abs(pLLine1.Length - width))
                {
                    pLine1 = pLLine1;
                }
            }
            else
            {
                if (Math.Abs(pMLine1.Length - width) > Math.Abs(pLLine1.Length - width))
                {
                    pLine1 = pLLine1;
                }
                else
                {
                    pLine1 = pMLine1;
                }
            }


            return pLine1 as IPointCollection;
        }
        //识别影像
        private IPointCollection AutoDistinguish(double angle = 0, IPoint pPoint = null)
        {
            //修改所有识别影像方法使得系统优先以鼠标位置为中心 而不是双线连线中点
            IPoint p = pPoint;
            // Scans image grey values outward from p in both directions across the heading. It
            // returns a two-point line whose ends are the outermost pixels still matching the
            // band. With no point given, p is MousePoint.
            if (p == null)
            {
                p = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(MousePoint.X, MousePoint.Y);
            }


            //返回结果
            IPointCollection pline = new PolylineClass();
            // Both ends start at p, so a scan that finds nothing returns a zero-length line.
            pline.AddPoint(p);
            pline.AddPoint(p);

            //图片截取范围 以 Tolorance 像素为基础(默认值在此根据此方法的作用)
            double Tolorance = 50;
            IEnvelope pEnvelope = new EnvelopeClass();
            //如果绘制的双线线宽大于0时修正识别范围
            if (MiddleLine.Line.PointCount > 1)
            {
                //修正范围 考虑直接获取双线到指定点的距离
                pEnvelope.XMax = p.X + drawParam.Width;
                // From the second vertex on, the image window is p plus or minus Width and the
                // scan reaches Width, and the heading from the last vertex to p replaces the angle
                // argument. Before that, the window is p plus or minus 25, the scan reaches 50,
                // and the given angle is used.
                pEnvelope.XMin = p.X - drawParam.Width;
                pEnvelope.YMax = p.Y + drawParam.Width;
                pEnvelope.YMin = p.Y - drawParam.Width;
                Tolorance = drawParam.Width;//修正范围使得调整 渲染范围可调节

                angle = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 1), p);

                //角度不存在时重新获取
                if (double.IsNaN(angle) && this.MiddleLine.Line.PointCount - 2 > -1)
                {
                    angle = GeometryOperations.getAngle(this.MiddleLine.Line.get_Point(this.MiddleLine.Line.PointCount - 2), p);
                }

                if (double.IsNaN(angle))
                    return pline;
            }
            else
            {
                //没有宽度的时候 给一个默认识别影像的范围
                pEnvelope.XMax = p.X + Tolorance / 2;
                pEnvelope.XMin = p.X - Tolorance / 2;
                pEnvelope.YMax = p.Y + Tolorance / 2;
                pEnvelope.YMin = p.Y - Tolorance / 2;
            }
            pEnvelope.SpatialReference = this.m_hookHelper.FocusMap.SpatialReference;

            if (Double.IsNaN(angle))
                return pline;
            ImgDistinguish pImgDistinguish = new ImgDistinguish();
            TilesImage pImg = pImgDistinguish.GetImg(pEnvelope);
            // Without an image, pixel data or an origin, the zero-length line is returned.
            if (pImg == null || pImg.Img == null || pImg.Origin == null)
                return pline;
            // The seed grey value averages a 7x7 block, and the probes then read single pixels.
            pImg.PixelCount = 49;
            int Grayvalue = pImg.GetGrayValue(p);
            pImg.PixelCount = 1;
            // Size is one pixel in map units, so the scan advances one pixel per step.
            double Size = pImg.Resolution * Math.Sqrt(pImg.PixelCount);
            double ForSize = Size;
            List<int> pGrayvalueLst = new List<int>();
            pGrayvalueLst.Add(Grayvalue);

            int i = 0;
            int j = 0;
            double Ave = 0;
            double widthDistinguishScale = drawParam.ToloranceScale;//识别范围差别阈值
            double midWidthDistinguishScale = 2.5;//中间识别范围差别阈值(值越小 识别越准确)

            // Each step compares the next pixel on each side with the floored mean of the values
            // accepted so far. Example: mean 120 and tolerance 0.2 accept values 97 to 143. An
            // accepted value joins the mean and moves that end outward.
            while (ForSize < Tolorance)
            {

                Ave = Math.Floor((double)pGrayvalueLst.Sum() / pGrayvalueLst.Count);

                // A side stops probing after 2.5/Size consecutive rejections. During the first
                // rejections, below a fifth of that count, the end still moves. Example: Size 0.1
                // allows 25 rejections, and the first 4 still extend the end.
                if (i < midWidthDistinguishScale / Size)
                {
                    IPoint tolPoint = GeometryOperations.GetPoint(p, ForSize, -angle);
                    int pixelTol = pImg.GetGrayValue(tolPoint);
                    //像素值与平均值的差和平均值比较，如果大于这个比值，就认为是离群点
                    if (Math.Abs(pixelTol - Ave) < Ave * widthDistinguishScale)
                    {
                        i = 0;
                        pGrayvalueLst.Add(pixelTol);
                        pline.UpdatePoint(0, tolPoint);
                    }
                    else
                    {
                        i++;
                        if (i < midWidthDistinguishScale / Size / 5)
                        {
                            pline.UpdatePoint(0, tolPoint);
                        }
                    }
                }
                if (j < midWidthDistinguishScale / Size)
                {
                    // The same test on the opposite side moves the other end.
                    IPoint tolPoint = GeometryOperations.GetPoint(p, -ForSize, -angle);
                    int pixelTol = pImg.GetGrayValue(tolPoint);
                    //像素值与平均值的差和平均值比较，如果大于这个比值，就认为是离群点
                    if (Math.Abs(pixelTol - Ave) < Ave * widthDistinguishScale)
                    {
                        j = 0;
                        pGrayvalueLst.Add(pixelTol);
                        pline.UpdatePoint(1, tolPoint);
                    }
                    else
                    {
                        j++;
                        if (j < midWidthDistinguishScale / Size / 5)
                        {
                            pline.UpdatePoint(1, tolPoint);
                        }
                    }
                }
                ForSize = ForSize + Size;
            }

            return pline;
        }

        private IPointCollection AutoDistinguish2(IPoint pPoint, double angle, double pWidht)
        {
            // The same two-sided grey scan as AutoDistinguish, but with an explicit angle and with
            // a window and scan limit of pWidht around pPoint. It has no check for a missing
            // image.
            IPoint p = pPoint;

            //返回结果
            IPointCollection pline = new PolylineClass();
            pline.AddPoint(p);
            pline.AddPoint(p);

            //修正范围 考虑直接获取双线到指定点的距离
            IEnvelope pEnvelope = new EnvelopeClass();

            pEnvelope.XMax = p.X + pWidht;
            pEnvelope.XMin = p.X - pWidht;
            pEnvelope.YMax = p.Y + pWidht;
            pEnvelope.YMin = p.Y - pWidht;
            pEnvelope.SpatialReference = this.m_hookHelper.FocusMap.SpatialReference;

            if (Double.IsNaN(angle))
                return pline;

            ImgDistinguish pImgDistinguish = new ImgDistinguish();
            TilesImage pImg = pImgDistinguish.GetImg(pEnvelope);
            pImg.PixelCount = 49;
            int Grayvalue = pImg.GetGrayValue(p);
            pImg.PixelCount = 1;
            double Size = pImg.Resolution * Math.Sqrt(pImg.PixelCount);
            double ForSize = Size;
            List<int> pGrayvalueLst = new List<int>();
            pGrayvalueLst.Add(Grayvalue);

            int i = 0;
            int j = 0;
            double Ave = 0;
            double widthDistinguishScale = drawParam.ToloranceScale;//识别范围差别阈值
            double midWidthDistinguishScale = 2.5;//中间识别范围差别阈值(值越小 识别越准确)

            while (ForSize < pWidht)
            {

                Ave = Math.Floor((double)pGrayvalueLst.Sum() / pGrayvalueLst.Count);

                if (i < midWidthDistinguishScale / Size)
                {
                    IPoint tolPoint = GeometryOperations.GetPoint(p, ForSize, -angle);
                    int pixelTol = pImg.GetGrayValue(tolPoint);
                    //像素值与平均值的差和平均值比较，如果大于这个比值，就认为是离群点
                    if (Math.Abs(pixelTol - Ave) < Ave * widthDistinguishScale)
                    {
                        i = 0;
                        pGrayvalueLst.Add(pixelTol);
                        pline.UpdatePoint(0, tolPoint);
                    }
                    else
                    {
                        i++;
                        if (i < midWidthDistinguishScale / Size / 5)
                        {
                            pline.UpdatePoint(0, tolPoint);
                        }
                    }
                }
                if (j < midWidthDistinguishScale / Size)
                {
                    IPoint tolPoint = GeometryOperations.GetPoint(p, -ForSize, -angle);
                    int pixelTol = pImg.GetGrayValue(tolPoint);
                    //像素值与平均值的差和平均值比较，如果大于这个比值，就认为是离群点
                    if (Math.Abs(pixelTol - Ave) < Ave * widthDistinguishScale)
                    {
                        j = 0;
                        pGrayvalueLst.Add(pixelTol);
                        pline.UpdatePoint(1, tolPoint);
                    }
                    else
                    {
                        j++;
                        if (j < midWidthDistinguishScale / Size / 5)
                        {
                            pline.UpdatePoint(1, tolPoint);
                        }
                    }
                }
                ForSize = ForSize + Size;
            }

            return pline;
        }


        //绘制双线
        private void Drawing(IPoint pPoint)
        {
            try
            {
                switch (drawParam.DrawMode)
                {
                    case DrawMode.Left:

                        this.MiddleLine.Scale = -0.5;
                        this.RightLine.Scale = -1;

                        DrawPointExe(pPoint, this.LeftLine, this.MiddleLine, this.RightLine, pAngle: -1);
                        break;
                    case DrawMode.Right:

                        this.LeftLine.Scale = 1;
                        this.MiddleLine.Scale = 0.5;

                        DrawPointExe(pPoint, this.RightLine, this.MiddleLine, this.LeftLine, pAngle: -1);
                        break;
                    case DrawMode.LeftAndRight:

                        this.RightLine.Scale = -0.5;
                        this.LeftLine.Scale = 0.5;

                        DrawPointExe(pPoint, this.MiddleLine, this.LeftLine, this.RightLine, pAngle: -1);
                        break;

                }

                // Redraws all three lines after the vertex is added.
                this.LeftLine.DrawLine();
                this.MiddleLine.DrawLine();
                this.RightLine.DrawLine();
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 绘制 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 绘制 时异常信息结束");
            }
        }
        //移动双线
        private void Moveing(IPoint pPoint, bool IsAdjustWidth = false)
        {
            // Rubber-bands the pair toward pPoint, using the same mode-to-scale mapping as
            // Drawing. IsAdjustWidth is passed through for a width change.
            try
            {
                switch (drawParam.DrawMode)
                {
                    case DrawMode.Left:
                        this.MiddleLine.Scale = -0.5;
                        this.RightLine.Scale = -1;

                        MovePointExe(pPoint, this.LeftLine, this.RightLine, this.MiddleLine, IsAdjustWidth: IsAdjustWidth);
                        break;
                    case DrawMode.Right:
                        this.LeftLine.Scale = 1;
                        this.MiddleLine.Scale = 0.5;
                        MovePointExe(pPoint, this.RightLine, this.LeftLine, this.MiddleLine, IsAdjustWidth: IsAdjustWidth);
                        break;
                    case DrawMode.LeftAndRight:
                        this.RightLine.Scale = -0.5;
                        this.LeftLine.Scale = 0.5;
                        MovePointExe(pPoint, this.MiddleLine, this.LeftLine, this.RightLine, IsAdjustWidth: IsAdjustWidth);
                        break;
                }

                this.LeftLine.DrawLine();
                this.RightLine.DrawLine();
                this.MiddleLine.DrawLine();

            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 移动 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 移动 时异常信息结束");
            }
        }
        //画新顶点
        private void DrawPointExe(IPoint pPoint, LineModel pMainLine, LineModel pExtLine1, LineModel pExtLine2, double pAngle = -1)
        {
            // Appends pPoint to the main line and matching offset vertices to both side lines. It
            // then checks the new start and end against existing target-layer features.
            try
            {
                // A main line left with points while its side lines are empty, for example after
                // undo, is cleared. This keeps index i equal across all three lines.
                if (pExtLine1.Line.PointCount <= 0 || pExtLine2.Line.PointCount <= 0)
                {//两边的线还无顶点 清空中心线
                    if (pMainLine.Line.PointCount > 0)
                    {
                        pMainLine.Line.RemovePoints(0, pMainLine.Line.PointCount);
                    }
                }
                pMainLine.Line.AddPoint(pPoint);

                // pAngle -1 means: compute the heading of the new segment. A first vertex uses 0.
                if (pMainLine.Line.PointCount > 1 && pAngle == -1)
                {
                    pAngle = GeometryOperations.getAngle(pMainLine.Line.get_Point(pMainLine.Line.PointCount - 2), pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1));
                }
                if (pAngle == -1) pAngle = 0;

                // Side vertices are offset perpendicular to the segment by Width*Scale. In
                // LeftAndRight mode, ±0.5 puts each edge half the width from the centre, so a
                // width of 10 gives edges 5 units either side.
                IPoint point1 = GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine1.Scale, -pAngle);
                if (point1 == null || point1.IsEmpty) return;
                IPoint point2 = GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine2.Scale, -pAngle);
                if (point2 == null || point2.IsEmpty) return;

                // The first vertex only gets its side vertices; the existing-line checks start at
                // the second.
                if (pMainLine.Line.PointCount <= 1)
                {
                    pExtLine1.Line.AddPoint(point1);
                    pExtLine2.Line.AddPoint(point2);

                    return;
                }

                //终点与已有线相交
                List<IFeature> pFeatureList = null;
                List<IGeometry> pGeoList = null;

                //画点判断是否吸附起始点
                if (pMainLine.Line.PointCount == 2)
                {
                    pFeatureList = FeatureAPI.Identify(pMainLine.Line.get_Point(0),
                       this.m_editor.TargetLayer, 1);
                    pFeatureList.AddRange(FeatureAPI.Identify(pExtLine1.Line.get_Point(0),
                       this.m_editor.TargetLayer, 1));
                    pFeatureList.AddRange(FeatureAPI.Identify(pExtLine2.Line.get_Point(0),
                       this.m_editor.TargetLayer, 1));
                    if (pFeatureList != null && pFeatureList.Count > 0)
                    {
                        pGeoList = new List<IGeometry>();

                        if (this.m_editor.GeometryType == esriGeometryType.esriGeometryPolyline)
                        {

                            foreach (IFeature pFeature in pFeatureList)
                            {
                                IPolyline pLine = pFeature.ShapeCopy as IPolyline;

                                // For a line passing through the middle start, the stretch of it
                                // between each side start and the middle start is kept. If the
                                // straight connector is shorter, compared at two decimals, the
                                // connector is kept instead. The stretches merge into StartLine.
                                if (FeatureAPI.IsInterSect(pMainLine.Line.get_Point(0), pLine))
                                {
                                    IPolyline PolineTmp = new PolylineClass();
                                    PolineTmp.FromPoint = pExtLine1.Line.get_Point(0);
                                    PolineTmp.ToPoint = pMainLine.Line.get_Point(0);

                                    IPolyline subcurve = GetSubCurve(pLine, pExtLine1.Line.get_Point(0), pMainLine.Line.get_Point(0));

                                    if (Math.Round(subcurve.Length.ToDecimal(), 2, MidpointRounding.AwayFromZero) < Math.Round(PolineTmp.Length.ToDecimal(), 2, MidpointRounding.AwayFromZero))
                                    {
                                        subcurve = PolineTmp;
                                    }
                                    pGeoList.Add(subcurve);

                                    PolineTmp = new PolylineClass();
                                    PolineTmp.FromPoint = pExtLine2.Line.get_Point(0);
                                    PolineTmp.ToPoint = pMainLine.Line.get_Point(0);

                                    subcurve = GetSubCurve(pLine, pExtLine2.Line.get_Point(0), pMainLine.Line.get_Point(0));

                                    if (Math.Round(subcurve.Length.ToDecimal(), 2, MidpointRounding.AwayFromZero) < Math.Round(PolineTmp.Length.ToDecimal(), 2, MidpointRounding.AwayFromZero))
                                    {
                                        subcurve = PolineTmp;
                                    }
                                    pGeoList.Add(subcurve);
                                }
                            }
                            StartLine = FeatureAPI.MergeGeometry(pGeoList) as IPolyline;
                        }
                    }
                }

                // The same identify at the new end vertices decides whether the pair ends on an
                // existing line. With no hits, the offset points are appended unchanged.
                pFeatureList = FeatureAPI.Identify(pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1),
                    this.m_editor.TargetLayer, 1);
                pFeatureList.AddRange(FeatureAPI.Identify(pExtLine1.Line.get_Point(pExtLine1.Line.PointCount - 1),
                    this.m_editor.TargetLayer, 1));
                pFeatureList.AddRange(FeatureAPI.Identify(pExtLine2.Line.get_Point(pExtLine2.Line.PointCount - 1),
                    this.m_editor.TargetLayer, 1));

                if (pFeatureList == null || pFeatureList.Count == 0)
                {
                    pExtLine1.Line.AddPoint(point1);
                    pExtLine2.Line.AddPoint(point2);
                    return;
                }
                pGeoList = new List<IGeometry>();

                if (this.m_editor.GeometryType == esriGeometryType.esriGeometryPolyline)
                {
                    //获取相交的裁剪线 那么只需要添加一个点为
                    foreach (IFeature pFeature in pFeatureList)
                    {
                        IPolyline pLine = pFeature.ShapeCopy as IPolyline;
                        if (FeatureAPI.IsInterSect(pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1), pLine))
                        {

                            IPolyline PolineTmp = new PolylineClass();
                            PolineTmp.FromPoint = pExtLine1.Line.get_Point(pExtLine1.Line.PointCount - 1);
                            // Straight fallback from the last side vertex to the previous middle
                            // vertex, used when the stretch of the existing line is shorter.
                            PolineTmp.ToPoint = pMainLine.Line.get_Point(pMainLine.Line.PointCount - 2);


                            // When the new end lands on an existing line, the side points are
                            // moved to where their extension crosses that line, so the pair ends
                            // flush on it.
                            IPoint pPoint1Tmp = GetIntersectPoint(pExtLine1.Line.get_Point(pExtLine1.Line.PointCount - 1), point1, pLine);
                            if (pPoint1Tmp != null && !pPoint1Tmp.IsEmpty)
                                point1 = pPoint1Tmp;
                            IPolyline subcurve = GetSubCurve(pLine, point1, pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1));

                            if (Math.Round(subcurve.Length.ToDecimal(), 2, MidpointRounding.AwayFromZero) < Math.Round(PolineTmp.Length.ToDecimal(), 2, MidpointRounding.AwayFromZero))
                            {
                                subcurve = PolineTmp;
                            }
                            pGeoList.Add(subcurve);

                            IPoint pPoint2Tmp = GetIntersectPoint(pExtLine2.Line.get_Point(pExtLine2.Line.PointCount - 1), point2, pLine);
                            if (pPoint2Tmp != null && !pPoint2Tmp.IsEmpty)
                                point2 = pPoint2Tmp;
                            subcurve = GetSubCurve(pLine, point2, pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1));
                            if (Math.Round(subcurve.Length.ToDecimal(), 2, MidpointRounding.AwayFromZero) < Math.Round(PolineTmp.Length.ToDecimal(), 2, MidpointRounding.AwayFromZero))
                            {
                                subcurve = PolineTmp;
                            }
                            pGeoList.Add(subcurve);
                        }
                    }
                    EndLine = FeatureAPI.MergeGeometry(pGeoList) as IPolyline;
                }

                // The side vertices are appended last, possibly moved onto the existing line.
                pExtLine1.Line.AddPoint(point1);
                pExtLine2.Line.AddPoint(point2);

                //终点与已有线相交且按住Shift时完成绘制
                if (this.EndLine != null && IsShiftDown)
                {
                    DrawComplete();
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 绘制新的点 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 绘制新的点 时异常信息结束");
            }
        }
        //跟随鼠标移动顶点
        private void MovePointExe(IPoint pPoint, LineModel pMainLine, LineModel pExtLine1, LineModel pExtLine2, bool IsAdjustWidth = false)
        {
            // Updates the last vertices of the side lines and restarts the three rubber bands
            // toward the cursor. It needs a vertex on the main line and on the first side line. It
            // returns early when the cursor sits exactly on the last main vertex, because the
            // heading is then NaN.
            try
            {
                if (!(pMainLine.Line.PointCount >= 1 && pExtLine1.Line.PointCount >= 1)) return;

                if (pExtLine1.Line.PointCount < 1)
                    return;

                double angle = GeometryOperations.getAngle(pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1), pPoint);
                if (Double.IsNaN(angle))
                    return;

                IPoint point1 = null;
                IPoint point2 = null;

                //新点的值 
                IPoint new_point1 = null;
                IPoint new_point2 = null;

                // Offset points at the cursor. In the one-vertex case they also serve as the ray
                // starts for snapping the start onto an existing line.
                new_point1 = GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine1.Scale, -angle);
                new_point2 = GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine2.Scale, -angle);

                // While only one vertex exists, the start side points are recomputed from the
                // current heading and snapped onto an existing line that passes through the start.
                if (pMainLine.Line.PointCount == 1)
                {
                    point1 = GeometryOperations.GetPoint(pMainLine.Line.get_Point(0), drawParam.Width * pExtLine1.Scale, -angle);
                    point2 = GeometryOperations.GetPoint(pMainLine.Line.get_Point(0), drawParam.Width * pExtLine2.Scale, -angle);


                    //判断起点是不是 根据画线模式来修正是否有吸附

                    List<IFeature> pFList3 = FeatureAPI.Identify(pMainLine.Line.get_Point(0),
                        this.m_editor.TargetLayer, 1);
                    pFList3.AddRange(FeatureAPI.Identify(pExtLine1.Line.get_Point(0),
                        this.m_editor.TargetLayer, 1));
                    pFList3.AddRange(FeatureAPI.Identify(pExtLine2.Line.get_Point(0),
                        this.m_editor.TargetLayer, 1));



                    if (pFList3 != null && pFList3.Count > 0)
                    {
                        IPolyline pLine3 = null;

                        if (this.m_editor.GeometryType == esriGeometryType.esriGeometryPolyline)
                        {
                            foreach (IFeature pFeature in pFList3)
                            {
                                if (pLine3 == null)
                                {
                                    // All hit features are simplified and unioned into one
                                    // polyline before the intersection test.
                                    pLine3 = pFeature.ShapeCopy as IPolyline;
                                }
                                else
                                {
                                    ITopologicalOperator pTopoOprt = pLine3 as ITopologicalOperator;
                                    pTopoOprt.Simplify();

                                    var p1 = pFeature.ShapeCopy;
                                    (p1 as ITopologicalOperator).Simplify();
                                    pLine3 = pTopoOprt.Union(p1) as IPolyline;
                                }
                            }
                        }

                        if (pLine3 != null)
                        {
                            if (FeatureAPI.IsInterSect(pMainLine.Line.get_Point(0), pLine3))
                            {
                                ITopologicalOperator2 pTopoOprt2 = pLine3 as ITopologicalOperator2;

                                // Each start side point moves to where the ray from its cursor
                                // offset, passing through it, meets the existing line.
                                IPoint newPoint = GetIntersectPoint(new_point1, point1, pLine3);
                                if (newPoint != null && !newPoint.IsEmpty)
                                {
                                    point1 = newPoint;
                                }

                                IPoint newPoint2 = GetIntersectPoint(new_point2, point2, pLine3);
                                if (newPoint2 != null && !newPoint2.IsEmpty)
                                {
                                    point2 = newPoint2;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // From the second vertex on, the last side vertices are recomputed from the
                    // last middle segment, the cursor, and the offset Width times Scale.
                    point1 = GeometryOperations.getParallelPoint(pMainLine.Line.get_Point(pMainLine.Line.PointCount - 2), pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1), pPoint, drawParam.Width * pExtLine1.Scale);
                    point2 = GeometryOperations.getParallelPoint(pMainLine.Line.get_Point(pMainLine.Line.PointCount - 2), pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1), pPoint, drawParam.Width * pExtLine2.Scale);
                }

                pExtLine1.Line.UpdatePoint(pExtLine1.Line.PointCount - 1, point1);
                // Each rubber band restarts as a zero-length line at its side vertex and then
                // stretches to the cursor's offset point.
                pExtLine1.FollowLine.Stop();
                pExtLine1.FollowLine.Start(new PolylineClass { FromPoint = point1, ToPoint = point1 }, 0, point1);
                pExtLine1.FollowLine.MoveTo(GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine1.Scale, -angle));

                // Uses pExtLine1's count as the index. Both side lines grow together, so their
                // counts must stay equal.
                pExtLine2.Line.UpdatePoint(pExtLine1.Line.PointCount - 1, point2);
                pExtLine2.FollowLine.Stop();
                pExtLine2.FollowLine.Start(new PolylineClass { FromPoint = point2, ToPoint = point2 }, 0, point2);
                pExtLine2.FollowLine.MoveTo(GeometryOperations.GetPoint(pPoint, drawParam.Width * pExtLine2.Scale, -angle));

                // During a width change only the edges are redrawn, so the centre rubber band is
                // left in place.
                if (!IsAdjustWidth)
                {
                    pMainLine.FollowLine.Stop();
                    pMainLine.FollowLine.Start(new PolylineClass { FromPoint = pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1), ToPoint = pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1) }, 0, pMainLine.Line.get_Point(pMainLine.Line.PointCount - 1));
                    pMainLine.FollowLine.MoveTo(pPoint);
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 移动现有的点 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 移动现有的点 时异常信息结束");
            }
        }


        //相交计算
        /// <summary>
        /// 画线截取相交点集后
        /// pLine 起始边缘线
        /// pnt1 截取线
        /// pnt2 截取线与目标交点最近的点
        /// </summary>
        private IPolyline GetSubCurve(IPolyline inpolyLine, IPoint pnt1, IPoint pnt2)
        {
            // Measures both points as distances along inpolyLine from its start, at their nearest
            // positions without extension.
            double dDist1 = GetDistAlong(inpolyLine, pnt1);
            double dDist2 = GetDistAlong(inpolyLine, pnt2);

            ICurve pCurve = inpolyLine as ICurve;
            ICurve pSubCurve;

            // Cuts inpolyLine between the positions nearest to pnt1 and pnt2, and wraps a single
            // segment result into a polyline.
            pCurve.GetSubcurve(dDist1, dDist2, false, out pSubCurve);
            // An empty result raises an exception, which DrawPointExe's handler logs.
            if (pSubCurve == null || pSubCurve.IsEmpty)
                throw new Exception("aa");

            IPolyline pPolyline = pSubCurve as IPolyline;
            //如果是折线，则直接赋值给polyline,如果不是折线,将不是折线的截段赋值给polyline
            if (pPolyline == null)
            {
                pPolyline = new PolylineClass();
                ISegmentCollection pSegmentCollection = pPolyline as ISegmentCollection;
                pSegmentCollection.AddSegment(pSubCurve as ISegment);
                (pSegmentCollection as IGeometry).SpatialReference = pSubCurve.SpatialReference;
            }
            return pPolyline;
        }
        //相交计算
        private double GetDistAlong(IPolyline polyLine, IPoint pnt)
        {
            // calculate the distance along
            IPoint pLinePoint = new PointClass();
            // Returns the distance along polyLine, in map units from its start, of the point
            // nearest pnt. The line is not extended.
            double dDistanceAlong = double.NaN;
            double dDistFromCurve = double.NaN;
            bool bRightSide = false;

            polyLine.QueryPointAndDistance(
              esriSegmentExtension.esriNoExtension,
              pnt,
              false,
              pLinePoint,
              ref dDistanceAlong,
              ref dDistFromCurve,
              ref bRightSide);
            return dDistanceAlong;
        }

        //裁剪图形取范围里的线条
        private IPolyline BuildLine(IPolyline pLine, IPoint p1, IPoint p2)
        {
            // Splits pLine in place, so the caller's polyline gains the split vertices.
            bool splitHappened;
            int newPartIndex;
            int newSegmentIndex;

            // Splits at both points and keeps the vertices between the two split indices, in
            // ascending order.
            pLine.SplitAtPoint(p1, true, false, out splitHappened, out newPartIndex, out newSegmentIndex);
            int i1 = newSegmentIndex;
            pLine.SplitAtPoint(p2, true, false, out splitHappened, out newPartIndex, out newSegmentIndex);
            int i2 = newSegmentIndex;

            if (i1 > i2)
            {
                int iTemp = i1;
                i1 = i2;
                i2 = iTemp;
            }

            IPointCollection pNewPointCollection = new PolylineClass();
            object missing = Type.Missing;
            IPointCollection pLinePointCollection = pLine as IPointCollection;
            for (int i = i1; i <= i2; i++)
            {
                pNewPointCollection.AddPoint(pLinePointCollection.get_Point(i), ref missing, ref missing);
            }
            return pNewPointCollection as IPolyline;
        }

        private void DrawPoint(IPointCollection pPoints)
        {
            try
            {
                // Moves the marker graphics to the given points and creates a red 5-point marker
                // for each index not yet in PointElement. It reads the last vertex of each of the
                // three lines, so all three need one.
                if (pPoints == null || pPoints.PointCount == 0)
                    return;
                IRgbColor pColor = new RgbColorClass();
                pColor.Red = 255;
                pColor.Green = 0;
                pColor.Blue = 0;

                IMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbolClass();
                pMarkerSymbol.Color = pColor;
                pMarkerSymbol.Size = 5;

                IPointCollection pl = new PolylineClass();
                // pl collects the last left, middle and right vertices, then each marker's
                // previous position, and closes back on the left vertex. Its length decides
                // whether the view is refreshed.
                pl.AddPoint(LeftLine.Line.get_Point(LeftLine.Line.PointCount - 1));
                pl.AddPoint(MiddleLine.Line.get_Point(MiddleLine.Line.PointCount - 1));
                pl.AddPoint(RightLine.Line.get_Point(RightLine.Line.PointCount - 1));

                IPointCollection line = new PolylineClass();
                line.AddPoint(LeftLine.Line.get_Point(LeftLine.Line.PointCount - 1));
                line.AddPoint(MiddleLine.Line.get_Point(MiddleLine.Line.PointCount - 1));
                line.AddPoint(RightLine.Line.get_Point(RightLine.Line.PointCount - 1));

                for (int i = 0; i < pPoints.PointCount; i++)
                {
                    if (PointElement.Count == i)
                    {
                        IMarkerElement pMarkerElement = new MarkerElementClass();
                        pMarkerElement.Symbol = pMarkerSymbol;
                        PointElement.Add(pMarkerElement as IElement);
                        this.m_hookHelper.ActiveView.GraphicsContainer.AddElement(pMarkerElement as IElement, 0);
                    }
                    IElement pElement = PointElement[i];

                    pl.AddPoint(pElement.Geometry as IPoint);
                    pElement.Geometry = pPoints.get_Point(i);

                    line.AddPoint(pPoints.get_Point(i));

                }

                pl.AddPoint(LeftLine.Line.get_Point(LeftLine.Line.PointCount - 1));
                IPolyline pLine = pl as IPolyline;

                // Skips the refresh when the marker outline has no length.
                if (pLine.Length <= 0 || pLine.Length.Equals(Double.NaN))
                {
                    return;
                }

                ITopologicalOperator pTopo = pLine as ITopologicalOperator;
                IGeometry pGeo = pTopo.Buffer(10);
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_hookHelper.ActiveView.Extent);

            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 绘制点对象到地图 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 绘制点对象到地图 时异常信息结束");
            }
        }

        public void DrawTextElement(IGeometry geoDraw, ref IElement pElement)
        {
            // When both the element and the point are given, the existing label's text and
            // position are updated. Otherwise a cyan 12-point scaled text element showing
            // drawParam.Width is built; it is added to the view only if pElement is null.
            if (pElement != null && geoDraw != null)
            {
                if (pElement is ITextElement)
                {
                    (pElement as ITextElement).Text = string.Format("当前宽度 {0} 米", drawParam.Width);
                }
                // On the update path, the point is used as given, without the offset applied on
                // creation.
                pElement.Geometry = geoDraw;
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_hookHelper.ActiveView.Extent);
            }
            else
            {
                IRgbColor pColor = new RgbColorClass();
                pColor.Red = 0;
                pColor.Green = 255;
                pColor.Blue = 255;

                ITextSymbol pTextSymbol = new TextSymbolClass()
                {
                    Color = pColor,
                    Size = 12
                };

                ITextElement pTextElement = new TextElementClass()
                {
                    Symbol = pTextSymbol,
                    ScaleText = true,
                    Text = string.Format("当前宽度 {0} 米", drawParam.Width)
                };

                // Changes the caller's point in place: the label is offset 2 right and 1 down in
                // map units.
                IPoint p = geoDraw as IPoint;
                p.X = p.X + 2;
                p.Y = p.Y - 1;

                if (pElement == null)
                {
                    pElement = pTextElement as IElement;
                    pElement.Geometry = p;
                    m_hookHelper.ActiveView.GraphicsContainer.AddElement(pElement, 0);
                }
                m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_hookHelper.ActiveView.Extent);
            }
        }

        public void DelElement(ref IElement pElement)
        {
            try
            {
                // The reference is set to null, so a second call does nothing.
                if (pElement != null)
                {
                    m_hookHelper.ActiveView.GraphicsContainer.DeleteElement(pElement);
                    m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_hookHelper.ActiveView.Extent);
                    pElement = null;
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 删除指定的Element 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 删除指定的Element 时异常信息结束");
            }
        }

        /// <summary>
        /// Returns the index of the middle vertex nearest pPoint with no distance limit, or -1 when
        /// there are no vertices.
        /// </summary>
        private int SnapElement(IPoint pPoint)
        {
            int pSnapElementPointIndex = -1;

            try
            {
                double distance = -1;
                for (int i = 0; i < this.MiddleLine.Line.PointCount; i++)
                {
                    IPolyline pPolyline1 = new PolylineClass();
                    pPolyline1.FromPoint = this.MiddleLine.Line.get_Point(i);
                    pPolyline1.ToPoint = pPoint;
                    pPolyline1.SpatialReference = pPoint.SpatialReference;

                    if (distance == -1)
                    {
                        distance = pPolyline1.Length;
                        pSnapElementPointIndex = i;
                    }
                    else
                    {
                        // Only a strictly smaller distance wins, so ties keep the lower index.
                        if (distance > pPolyline1.Length)
                        {
                            distance = pPolyline1.Length;
                            pSnapElementPointIndex = i;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("画双线期间 在捕捉Element上的点并返回点的索引 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 在捕捉Element上的点并返回点的索引 时异常信息结束");
                return -1;
            }

            return pSnapElementPointIndex;
        }
        private int SnapElement(IPoint pPoint, out int pointLine)
        {
            int pSnapElementPointIndex = -1;

            try
            {
                // Finds the nearest vertex on each of the three lines separately, then compares
                // the three winners.
                double distance = -1;
                double rightDistance = -1;
                double middleDistance = -1;
                double leftDistance = -1;

                int middleIndex = -1;
                int leftIndex = -1;
                int rightIndex = -1;

                for (int i = 0; i < this.MiddleLine.Line.PointCount; i++)
                {
                    IPolyline pPolyline1 = new PolylineClass();
                    pPolyline1.FromPoint = this.MiddleLine.Line.get_Point(i);
                    pPolyline1.ToPoint = pPoint;
                    pPolyline1.SpatialReference = pPoint.SpatialReference;

                    if (middleDistance == -1)
                    {
                        middleDistance = pPolyline1.Length;
                        middleIndex = i;
                    }
                    else
                    {
                        if (middleDistance > pPolyline1.Length)
                        {
                            middleDistance = pPolyline1.Length;
                            middleIndex = i;
                        }
                    }
                }
                for (int i = 0; i < this.LeftLine.Line.PointCount; i++)
                {
                    IPolyline pPolyline1 = new PolylineClass();
                    pPolyline1.FromPoint = this.LeftLine.Line.get_Point(i);
                    pPolyline1.ToPoint = pPoint;
                    pPolyline1.SpatialReference = pPoint.SpatialReference;

                    if (leftDistance == -1)
                    {
                        leftDistance = pPolyline1.Length;
                        leftIndex = i;
                    }
                    else
                    {
                        if (leftDistance > pPolyline1.Length)
                        {
                            leftDistance = pPolyline1.Length;
                            leftIndex = i;
                        }
                    }
                }
                for (int i = 0; i < this.RightLine.Line.PointCount; i++)
                {
                    IPolyline pPolyline1 = new PolylineClass();
                    pPolyline1.FromPoint = this.RightLine.Line.get_Point(i);
                    pPolyline1.ToPoint = pPoint;
                    pPolyline1.SpatialReference = pPoint.SpatialReference;

                    if (rightDistance == -1)
                    {
                        rightDistance = pPolyline1.Length;
                        rightIndex = i;
                    }
                    else
                    {
                        if (rightDistance > pPolyline1.Length)
                        {
                            rightDistance = pPolyline1.Length;
                            rightIndex = i;
                        }
                    }
                }


                // Chooses the closest of the middle (0), left (1) and right (-1) vertices. A
                // nearest distance over 3 map units means no snap and returns -1.
                if (middleDistance > leftDistance)
                {
                    // Ties go to the middle line first, then to the left line. Example: middle
                    // 2.0, left 1.5 and right 2.5 pick the left vertex. An empty line keeps
                    // distance -1 and wins these comparisons, which returns index -1.
                    if (leftDistance > rightDistance)
                    {
                        pointLine = -1;
                        distance = rightDistance;
                        pSnapElementPointIndex = rightIndex;
                    }
                    else
                    {
                        pointLine = 1;
                        distance = leftDistance;
                        pSnapElementPointIndex = leftIndex;
                    }
                }
                else
                {
                    if (middleDistance > rightDistance)
                    {
                        pointLine = -1;
                        distance = rightDistance;
                        pSnapElementPointIndex = rightIndex;
                    }
                    else
                    {
                        pointLine = 0;
                        distance = middleDistance;
                        pSnapElementPointIndex = middleIndex;
                    }
                }


                // Snap radius is 3 map units.
                if (distance > 3)
                {
                    pSnapElementPointIndex = -1;
                }

            }
            catch (Exception ex)
            {
                // The out parameter must be set on this path too, so it defaults to the middle
                // line.
                pointLine = 0;
                LogAPI.Debug("画双线期间 捕捉Element上的点并返回点的索引 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 捕捉Element上的点并返回点的索引 时异常信息结束");
                return -1;
            }

            return pSnapElementPointIndex;
        }

        public override KGIS.Framework.Utils.Enum.enumProductType AttachProductType
        {
            get { return KGIS.Framework.Utils.Enum.enumProductType.HD; }
        }
        public override void Refresh(int hDC)
        {
            // Repaints the three rubber bands on the given device context. Models not yet built by
            // OnClick are skipped.
            if (MiddleLine != null && MiddleLine.FollowLine != null) MiddleLine.FollowLine.Refresh(hDC);
            if (LeftLine != null && LeftLine.FollowLine != null) LeftLine.FollowLine.Refresh(hDC);
            if (RightLine != null && RightLine.FollowLine != null) RightLine.FollowLine.Refresh(hDC);
            base.Refresh(hDC);
        }
    }

}
