/*
 * Map tool that forwards the standard ITool and ICommand calls to an inner edit tool and adds
 * vertex insert and delete on the edit sketch. A double click with a sketch present switches into
 * vertex mode, and insert or delete commands arrive as platform messages of type
 * EditVertexCommand, with the held command echoed back as ResultEditVertexCommand. In vertex mode,
 * mouse moves snap the pointer and swap cursors, mouse down hit-tests the sketch and records a
 * vertex or segment, and left mouse up applies the edit and writes the geometry back to the
 * sketch. OnCreate has to run first, and OnClick supplies the editor, menus, snap agents and map
 * service that later calls use. Outside vertex mode, a left mouse up with a map selection over
 * several features of the target layer opens a picker window, which Refresh and later clicks close
 * again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF;
using KGIS.Framework.Platform;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using System.Drawing;
using System.Runtime.InteropServices;
using Elrozo.Plugin.EngineEditor.Views;
using KGIS.Framework.Utils.Interface;
using KGIS.Framework.EngineEditor;
using Elrozo.PluginServiceInterface;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    /// <summary>
    /// Wraps ControlsEditingEditToolClass: most properties and events are passed straight to
    /// editorTool, and this class adds vertex-mode state, snapping, cursors, context menus and the
    /// feature picker around those calls.
    /// </summary>
    public class ControlsEditingEditTool : ICommand, ITool
    {
        /// <summary>
        /// Set to true at the end of a successful OnClick and to false in Deactivate; Checked
        /// reports it.
        /// </summary>
        private bool m_checked;
        /// <summary>
        /// Vertex/sketch menu, built once in OnClick and shown on right click while the editor's
        /// current task is the modify-feature task.
        /// </summary>
        private IToolbarMenu m_toolbarMenuVertex;
        /// <summary>
        /// Copy/paste/identify/selection menu, built once in OnClick and shown on right click for
        /// any other task.
        /// </summary>
        private IToolbarMenu m_toolbarMenuEdit;
        /// <summary>
        /// Inner tool that receives the forwarded calls; several forwards are skipped while its
        /// Enabled is false.
        /// </summary>
        private ControlsEditingEditToolClass editorTool = new ControlsEditingEditToolClass();

        /// <summary>
        /// Vertex command held from the last EditVertexCommand message; its runtime type (delete or
        /// insert) picks whether hit tests look for vertices or segment boundaries, and null means
        /// no vertex command is active.
        /// </summary>
        private ICommand currentCmd = null;

        /// <summary>
        /// Map position of the last left mouse down; OnMouseUp compares it with MouseUpPoint to
        /// detect a drag, and it is the point identified when looking for stacked features.
        /// </summary>
        private IPoint MouseDownPoint = new ESRI.ArcGIS.Geometry.Point() { X = 0, Y = 0 };
        /// <summary>
        /// Map position of the last left mouse up.
        /// </summary>
        private IPoint MouseUpPoint = new ESRI.ArcGIS.Geometry.Point() { X = 0, Y = 0 };
        /// <summary>
        /// Screen position of the last mouse move, replaced on every move.
        /// </summary>
        private System.Drawing.Point downPoint = new System.Drawing.Point();

        /// <summary>
        /// 初始化 IEngineEditor
        /// </summary>
        private IEngineEditor m_engineEditor;

        /// <summary>
        /// 初始化 IEngineEditSketch
        /// 追踪线操作接口
        /// 通过查询编辑的几何对象草图，扩充了OIEngineEditor 接口
        /// </summary>
        private IEngineEditSketch editSketch;

        /// <summary>
        /// Created once in OnCreate from the hook; supplies the active view, display transformation
        /// and focus map for every other member.
        /// </summary>
        private IHookHelper m_hookHelper;
        /// <summary>
        /// Same object as m_engineEditor seen through its snapping interface; OnClick adds one snap
        /// agent per visible feature layer and Deactivate clears them.
        /// </summary>
        private IEngineSnapEnvironment snapEnv = null;

        //插入、删除顶点曲线：头部判断是否在某个图层要素上方、1）插入顶点、2）删除顶点；
        protected ISnappingEnvironment m_pSnappingEnv;

        /// <summary>
        /// This and the next fields are set only when OnCreate finds the snapping extension, so
        /// they stay null otherwise; OnMouseMove checks m_pSnappingEnv before touching the snapper
        /// or feedback.
        /// </summary>
        protected ISnappingFeedback m_pSnappingFeedback;
        protected IPointSnapper m_pPntSnapper;
        /// <summary>
        /// Snapped map point from the last vertex-mode mouse move. OnMouseDown hit-tests with this
        /// point, not the click position, and fills it from the click only while it is still null.
        /// </summary>
        protected IPoint m_pPointCatched;
        protected ISnappingSketchFeedback m_pSnappingSketchFeedback;
        /// <summary>
        /// Cursors read from embedded resources in OnCreate; a missing resource leaves the field
        /// null, and OnMouseMove then keeps the previous cursor value.
        /// </summary>
        private System.Windows.Forms.Cursor m_InsertVertexCursor;
        private System.Windows.Forms.Cursor m_DeleteVertexCursor;
        /// <summary>
        /// True between a left mouse down and the matching left mouse up; outside vertex mode,
        /// mouse moves in that span return before reaching the inner tool.
        /// </summary>
        private bool IsMouseDown = false;

        /// <summary>
        /// Backing field for isEditVertex.
        /// </summary>
        private bool _IsEditVertex;

        /// <summary>
        /// Vertex-mode flag. Every assignment of false, even when already false, clears currentCmd
        /// and broadcasts ResultEditVertexCommand with null content, so listeners see that no
        /// vertex command is active.
        /// </summary>
        private bool isEditVertex
        {
            get { return _IsEditVertex; }
            set {
                if (!value)
                {
                    currentCmd = null;
                    Platform.Instance.SendMsg(new NotifyMsgPackage() { MsgType = "ResultEditVertexCommand", Content = currentCmd });
                }
                _IsEditVertex = value;
            }
        }

        /// <summary>
        /// 初始化 SketchGeometry
        /// 优化几何体草图对象的顶点信息，提供便利操作
        /// </summary>
        protected ISketchGeometry SketchGeometry;

        /// <summary>
        /// Empty; all setup happens in OnCreate and OnClick.
        /// </summary>
        public ControlsEditingEditTool()
        {
        }

        #region ITool接口实现

        public int Bitmap
        {
            get { return editorTool.Bitmap; }
        }

        public string Caption
        {
            get { return editorTool.Caption; }
        }

        public string Category
        {
            get { return editorTool.Category; }
        }

        public bool Checked
        {
            get { return m_checked; }
        }

        /// <summary>
        /// Reports false while there is no MapsManager instance or the current project info is not
        /// a ProjectInfo. Otherwise it mirrors the inner tool, and when the inner tool is disabled
        /// while this tool is the map control's current tool, it also removes this tool from the
        /// map control. It reads m_hookHelper, so OnCreate must have run.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (MapsManager.Instance == null)
                    return false;

                if (MapsManager.Instance.CurrProjectInfo as ProjectInfo == null)
                {
                    return false;
                }
                else
                {
                    IMapControlDefault mapControl = m_hookHelper.Hook as IMapControlDefault;
                    if (editorTool.Enabled == false && mapControl != null && mapControl.CurrentTool == this)
                    {
                        mapControl.CurrentTool = null;
                    }
                    return editorTool.Enabled;
                }
            }
        }

        public int HelpContextID
        {
            get { return editorTool.HelpContextID; }
        }

        public string HelpFile
        {
            get { return editorTool.HelpFile; }
        }

        public string Message
        {
            get { return editorTool.Message; }
        }

        public string Name
        {
            get { return editorTool.Name; }
        }

        /// <summary>
        /// Cached in OnClick; ClearSel and PointToScreen read it, so they depend on OnClick having
        /// run first.
        /// </summary>
        private IMapService _MapService;

        /// <summary>
        /// Activation: runs the inner tool's click, builds both context menus and the engine editor
        /// on first use, then registers snap agents. Any exception is logged and m_checked stays
        /// unchanged.
        /// </summary>
        public void OnClick()
        {
            try
            {
                _MapService = KGIS.Framework.Maps.MapsManager.Instance.MapService;


                editorTool.OnClick();

                if (m_toolbarMenuVertex == null)
                {
                    // SetHook binds each menu to the same hook as the tool so its commands act on
                    // this map.
                    m_toolbarMenuVertex = CreateVertexContextMenu();
                    m_toolbarMenuVertex.SetHook(m_hookHelper.Hook);
                }

                if (m_toolbarMenuEdit == null)
                {
                    m_toolbarMenuEdit = CreateEditContextMenu();
                    m_toolbarMenuEdit.SetHook(m_hookHelper.Hook);
                }

                if (m_engineEditor == null)
                {
                    // The editor is created once and reused; editSketch and snapEnv below are the
                    // same object cast to other interfaces.
                    m_engineEditor = new ESRI.ArcGIS.Controls.EngineEditor() as IEngineEditor;
                }

                editSketch = m_engineEditor as IEngineEditSketch;
                snapEnv = (IEngineSnapEnvironment)m_engineEditor;

                // One agent per visible feature layer, snapping to vertices and boundaries.
                // Repeated clicks add agents again until Deactivate clears them; a null list adds
                // none.
                IList<IFeatureLayer> ls = KGIS.Framework.Maps.MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();

                if (ls != null)
                    foreach (var l in ls)
                    {
                        IEngineFeatureSnapAgent engineSnapAgent = new EngineFeatureSnapClass();
                        engineSnapAgent.FeatureClass = l.FeatureClass;
                        engineSnapAgent.HitType = esriGeometryHitPartType.esriGeometryPartVertex | esriGeometryHitPartType.esriGeometryPartBoundary;
                        snapEnv.AddSnapAgent(engineSnapAgent);
                    }

                m_checked = true;
            }
            catch (Exception e)
            {
                LogAPI.Debug("点击 编辑工具 时异常，异常信息如下：");
                LogAPI.Debug(e);
                LogAPI.Debug("点击 编辑工具 时异常信息结束");
            }
        }

        /// <summary>
        /// Binds the inner tool and the hook helper to the hook, then looks for the snapping
        /// extension, subscribes to platform messages and loads the two vertex cursors. Failures
        /// are logged, not rethrown.
        /// </summary>
        public void OnCreate(object hook)
        {
            try
            {
                editorTool.OnCreate(hook);
                // The hook helper is created only on the first call; later calls keep the first
                // hook.
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = hook;
                }

                IHookHelper2 _hookHelper = m_hookHelper as IHookHelper2;
                if (_hookHelper != null)
                {
                    //扩展接口 [默认 点、线 捕捉]
                    IExtensionManager ExtensionManager = _hookHelper.ExtensionManager;
                    if (ExtensionManager != null)
                    {
                        // Looks up an extension by its class id; when it is present, its snapping
                        // environment supplies the point snapper, and a feedback object is
                        // initialised on the same hook.
                        IExtension pExtension = ExtensionManager.FindExtension(new UIDClass() { Value = "{E07B4C52-C894-4558-B8D4-D4050018D1DA}" });
                        if (pExtension != null)
                        {
                            m_pSnappingEnv = pExtension as ISnappingEnvironment;
                            m_pPntSnapper = m_pSnappingEnv.PointSnapper;

                            m_pSnappingFeedback = new SnappingFeedbackClass();
                            m_pSnappingFeedback.Initialize(hook, m_pSnappingEnv, true);
                        }
                    }
                }

                //消息订阅 【com 插件结合winform】
                //命令订阅 【插入、删除顶点没有ICommand接口 所以用消息通信】
                Platform.Instance.NotifyMsgEven2 += NotifyMsg_NotifyMsgEven;

                // Resource names must match the embedded cursor files exactly; a null stream
                // leaves the matching cursor unset.
                Stream curStreamInsert = this.GetType().Assembly.GetManifestResourceStream("Elrozo.Plugin.EngineEditor.Resources.Tool.InsertVertexCursor.cur");
                if (curStreamInsert != null)
                    m_InsertVertexCursor = new System.Windows.Forms.Cursor(curStreamInsert);
                Stream curStreamDelete = this.GetType().Assembly.GetManifestResourceStream("Elrozo.Plugin.EngineEditor.Resources.Tool.DeleteVertexCursor.cur");
                if (curStreamDelete != null)
                    m_DeleteVertexCursor = new System.Windows.Forms.Cursor(curStreamDelete);
            }
            catch (Exception e)
            {
                LogAPI.Debug("初始化 编辑工具 命令时异常，异常信息如下：");
                LogAPI.Debug(e);
                LogAPI.Debug("初始化 编辑工具 命令时异常信息结束");
            }
        }

        /// <summary>
        /// Stores the message content as the current vertex command (null when the content is not
        /// an ICommand) and answers with ResultEditVertexCommand carrying the stored value, so the
        /// sender learns which command this tool holds.
        /// </summary>
        private void NotifyMsg_NotifyMsgEven(NotifyMsgPackage obj)
        {
            if (obj.MsgType == "EditVertexCommand")
            {
                currentCmd = obj.Content as ICommand;

                Platform.Instance.SendMsg(new NotifyMsgPackage() { MsgType = "ResultEditVertexCommand", Content = currentCmd });
            }
        }

        public string Tooltip
        {
            get { return editorTool.Tooltip; }
        }

        /// <summary>
        /// Native cursor handle. Zero means not yet read, in which case the Cursor getter copies
        /// the inner tool's cursor; OnMouseMove overwrites it with an insert or delete cursor
        /// handle, or with the inner tool's cursor.
        /// </summary>
        private int m_cursor;

        public int Cursor
        {
            get
            {
                if (m_cursor == 0)
                    m_cursor = editorTool.Cursor;
                return m_cursor;
            }
        }

        /// <summary>
        /// Clears the snap agents, finishes the sketch if vertex mode has one open, leaves vertex
        /// mode (which broadcasts a null command), closes a returned picker and switches the editor
        /// back to the create-new-feature task. An exception in these steps is logged, and the
        /// inner tool's Deactivate result is still returned.
        /// </summary>
        public bool Deactivate()
        {
            try
            {
                if (snapEnv != null)
                {
                    snapEnv.ClearSnapAgents();
                }
                if (editSketch != null && editSketch.Geometry != null)
                {
                    if (isEditVertex)
                    {
                        // The part is finished before the whole sketch so the last part is closed
                        // before the sketch is committed.
                        editSketch.FinishSketchPart();
                        editSketch.FinishSketch();
                    }
                }

                isEditVertex = false;
                m_checked = false;
                CloseFrm();
                IEngineEditTask pEngineEditTask = m_engineEditor as IEngineEditTask;
                // The task is looked up by unique name; the earlier cast result is replaced, and a
                // missing task leaves the current task unchanged.
                pEngineEditTask = m_engineEditor.GetTaskByUniqueName("ControlToolsEditing_CreateNewFeatureTask");
                if (pEngineEditTask != null)
                {
                    m_engineEditor.CurrentTask = pEngineEditTask;
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex);
            }
            return editorTool.Deactivate();
        }

        /// <summary>
        /// Returns the inner tool's answer unchanged.
        /// </summary>
        public bool OnContextMenu(int x, int y)
        {
            return editorTool.OnContextMenu(x, y);
        }

        /// <summary>
        /// The inner tool handles the double click first; if the sketch then holds a geometry, it
        /// is wrapped in a SketchGeometry for vertex edits and vertex mode starts. Without a
        /// geometry the mode is left as it was.
        /// </summary>
        public void OnDblClick()
        {
            editorTool.OnDblClick();

            if (editSketch.Geometry == null) return;
            SketchGeometry = new SketchGeometry(editSketch.Geometry, null, true);

            isEditVertex = true;
        }

        /// <summary>
        /// Key events reach the inner tool only while it is enabled.
        /// </summary>
        public void OnKeyDown(int keyCode, int shift)
        {
            if (editorTool.Enabled)
                editorTool.OnKeyDown(keyCode, shift);
        }

        public void OnKeyUp(int keyCode, int shift)
        {
            if (editorTool.Enabled)
                editorTool.OnKeyUp(keyCode, shift);
        }

        /// <summary>
        /// Left button: with no sketch geometry the click goes to the inner tool and vertex mode
        /// ends; with a geometry the sketch is hit-tested around m_pPointCatched, and a hit records
        /// the part and vertex indexes for OnMouseUp. Right button: shows one of the two context
        /// menus. Exceptions are logged.
        /// </summary>
        public void OnMouseDown(int button, int shift, int x, int y)
        {
            try
            {
                if (button == 1)
                {
                    IsMouseDown = true;
                    MouseDownPoint = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);

                    (m_engineEditor as ESRI.ArcGIS.Controls.IEngineEditSketch).SetEditLocation(x, y);

                    IPoint p = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);
                    // Only the first click fills this from the click; afterwards the point last
                    // snapped in OnMouseMove is used.
                    if (m_pPointCatched == null)
                        m_pPointCatched = p;

                    IGeometry pGeometry = editSketch.Geometry as IGeometry;
                    // No sketch to edit, so the event belongs to the inner tool; leaving vertex
                    // mode also drops any held vertex command.
                    if (pGeometry == null)
                    {
                        editorTool.OnMouseDown(button, shift, x, y);

                        isEditVertex = false;
                        ClearSel();
                        return;
                    }
                    IHitTest pHitTest = pGeometry as IHitTest;
                    IPoint catchPoint = new PointClass();
                    IPoint catchPointInsert = new PointClass();
                    double cacheDistance = 0;
                    int vertexIdx = 0;
                    int partIdx = 0;
                    bool bolRight = false;
                    esriGeometryHitPartType partType = esriGeometryHitPartType.esriGeometryPartNone;
                    // An argument of 0 gives the 10-pixel default tolerance converted to map
                    // units.
                    double cacheTolerance = ConvertPixelsToMapUnits(0);
                    // Delete looks for vertices, insert for segment boundaries; with no vertex
                    // command partType stays None.
                    if (currentCmd is CustomVertexDeleteCommandChinese)
                    {
                        partType = esriGeometryHitPartType.esriGeometryPartVertex;
                    }
                    else if (currentCmd is CustomVertexInsertCommandChinese)
                    {
                        partType = esriGeometryHitPartType.esriGeometryPartBoundary;
                    }
                    // ClearSel runs before the hit test, so a selection in a layer that is not
                    // visible is dropped on each sketch click.
                    ClearSel();
                    pHitTest.HitTest(m_pPointCatched, cacheTolerance, partType, catchPoint, ref cacheDistance, ref vertexIdx, ref partIdx, ref bolRight);

                    // No hit: a held vertex command is cancelled and announced as null, and the
                    // click ends there without reaching the inner tool.
                    if (catchPoint.IsEmpty)
                    {
                        if (currentCmd != null)
                        {
                            currentCmd = null;
                            Platform.Instance.SendMsg(new NotifyMsgPackage() { MsgType = "ResultEditVertexCommand", Content = currentCmd });
                            return;
                        }
                        pHitTest.HitTest(m_pPointCatched, cacheTolerance, esriGeometryHitPartType.esriGeometryPartVertex, catchPoint, ref cacheDistance, ref vertexIdx, ref partIdx, ref bolRight);
                        pHitTest.HitTest(m_pPointCatched, cacheTolerance, esriGeometryHitPartType.esriGeometryPartBoundary, catchPointInsert, ref cacheDistance, ref vertexIdx, ref partIdx, ref bolRight);
                        if (catchPoint.IsEmpty && button == 2)
                        {
                            if (catchPointInsert.IsEmpty)
                            {
                                IEngineEditTask pEngineEditTask = m_engineEditor as IEngineEditTask;
                                pEngineEditTask = m_engineEditor.GetTaskByUniqueName("ControlToolsEditing_CreateNewFeatureTask");
                                if (pEngineEditTask != null)
                                {
                                    m_engineEditor.CurrentTask = pEngineEditTask;
                                }
                            }

                            if (editorTool.Enabled && catchPointInsert.IsEmpty)
                                editorTool.OnMouseDown(button, shift, x, y);
                        }
                        else
                        {
                            if (editorTool.Enabled)
                                editorTool.OnMouseDown(button, shift, x, y);
                        }
                        return;
                    }
                    else
                    {
                        // A hit stores the click point with a flag saying vertex (true, used for
                        // delete) or boundary (false, used for insert) plus the part and vertex
                        // indexes; OnMouseUp then applies DeleteVertexEdit or InsertVertexEdit
                        // from this record.
                        if (partType == esriGeometryHitPartType.esriGeometryPartVertex)
                        {
                            SketchGeometry.EditVertexInfo.SetEditVertexInfo(m_pPointCatched, true, partIdx, vertexIdx);
                        }
                        else if (partType == esriGeometryHitPartType.esriGeometryPartBoundary)
                        {
                            SketchGeometry.EditVertexInfo.SetEditVertexInfo(m_pPointCatched, false, partIdx, vertexIdx);
                        }
                    }
                }

                #region 快捷菜单
                // The vertex menu is used while the modify-feature task is current, the edit menu
                // for any other task or none; the window handle is the active view's screen
                // display.
                if (button == 2)
                {
                    if (m_engineEditor.CurrentTask != null && m_engineEditor.CurrentTask.UniqueName == "ControlToolsEditing_ModifyFeatureTask")
                        m_toolbarMenuVertex.PopupMenu(x, y, m_hookHelper.ActiveView.ScreenDisplay.hWnd);
                    else
                        m_toolbarMenuEdit.PopupMenu(x, y, m_hookHelper.ActiveView.ScreenDisplay.hWnd);
                }
                #endregion 
            }
            catch (Exception ex)
            {
                LogAPI.Debug("ControlsEditingEditTool > OnMouseDown异常：" + ex);
            }
        }

        /// <summary>
        /// Object IDs of the features found under the click when there are two or more; created on
        /// first use, cleared before each fill and passed to the picker.
        /// </summary>
        private List<int> listSelectObjectID = null;

        #region 同一个要素被编辑

        /// <summary>
        /// Screen position of the last left mouse up, set by PointToScreen and used to place the
        /// picker window.
        /// </summary>
        private System.Drawing.Point pointnew = new System.Drawing.Point();

        // Holds a WPF view: a field of the view's type would stop the class loading where there is no WPF.
        public dynamic frmFeaSelect = null;

        /// <summary>
        /// Target layer cached by SelectFeatureCount, or by IsExistSelect when still null;
        /// pFeatureLayer is the same layer as a feature layer, and pSelectionSet is its last-read
        /// selection.
        /// </summary>
        private ILayer layer = null;
        private IFeatureLayer pFeatureLayer = null;
        private ISelectionSet pSelectionSet = null;

        #endregion 同一个要素被编辑

        /// <summary>
        /// Converts pixels to map units as visible width in map units divided by device frame width
        /// in pixels; 0 becomes 10 pixels. Example: a 1000-pixel frame showing 500 map units gives
        /// 0.5 units per pixel, so the default returns 5. Nonzero arguments are used as given.
        /// </summary>
        public double ConvertPixelsToMapUnits(double dPixelUnits = 0)
        {
            if (dPixelUnits == 0)
            {
                dPixelUnits = 0;
            }
            if (dPixelUnits == 0)
            {
                dPixelUnits = 10;
            }

            int x = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.DeviceFrame.right - m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.DeviceFrame.left;
            double w = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.VisibleBounds.Width;

            double num = w / x;

            return dPixelUnits * num;
        }

        #region 捕捉功能【手动捕捉功能 设置FeatureLayer属性】

        /// <summary>
        /// 捕捉功能已设置FeatureLayer次属性被使用
        /// </summary>
        protected IPoint SnappingSketch(IPoint pPoint, ref string strDescription)
        {
            // Snaps to the sketch itself: a vertex within tolerance returns that vertex's
            // location, a boundary hit returns the input point unchanged, and no hit, or an empty
            // or missing sketch, returns null. strDescription is set to empty only on a hit.
            if (editSketch.Geometry != null && !editSketch.Geometry.IsEmpty)
            {
                IPoint tempPoint = new PointClass();
                double tolerance = ConvertPixelsToMapUnits(0);
                double cacheDistance = 0;
                int iPartIndex = 0, iSegmentIndex = 0;
                bool bolRight = false;

                IGeometry pSketchGeometry = null;
                try
                {
                    // Works on a clone so simplifying the polygon for the hit test does not change
                    // the live sketch.
                    pSketchGeometry = (editSketch.Geometry as IClone).Clone() as IGeometry;

                    if (pSketchGeometry is IPolygon)
                    {
                        (pSketchGeometry as IPolygon).SimplifyPreserveFromTo();
                    }
                    IHitTest pHitTest = pSketchGeometry as IHitTest;

                    if (pHitTest.HitTest(pPoint, tolerance, esriGeometryHitPartType.esriGeometryPartVertex, tempPoint, ref cacheDistance,
                        ref iSegmentIndex, ref iPartIndex, ref bolRight))
                    {
                        strDescription = "";
                        return tempPoint;
                    }
                    else
                    {
                        if (pHitTest.HitTest(pPoint, tolerance, esriGeometryHitPartType.esriGeometryPartBoundary, tempPoint, ref cacheDistance,
                            ref iSegmentIndex, ref iPartIndex, ref bolRight))
                        {
                            strDescription = "";
                            return pPoint;
                        }
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The clone is released on every path, including the early returns.
                    ComReleaser.ReleaseCOMObject(pSketchGeometry);
                }
            }
            else
                return null;
        }

        #endregion 捕捉功能【手动捕捉功能 设置FeatureLayer属性】

        /// <summary>
        /// In vertex mode, snaps the pointer according to the held vertex command and picks an
        /// insert or delete cursor from a hit test; outside vertex mode, moves the edit location
        /// and forwards to the inner tool unless the left button is held down.
        /// </summary>
        public void OnMouseMove(int button, int shift, int x, int y)
        {
            downPoint = new System.Drawing.Point();
            downPoint.X = x;
            downPoint.Y = y;
            if (isEditVertex)
            {
                #region 编辑顶点

                // The sketch was finished or cleared elsewhere, so vertex mode ends, which also
                // drops the held command.
                if (editSketch.Geometry == null)
                {
                    isEditVertex = false;
                    return;
                }

                // The inner tool still sees moves during vertex mode, but only while the
                // modify-feature task is current.
                if (m_engineEditor.CurrentTask != null && m_engineEditor.CurrentTask.UniqueName == "ControlToolsEditing_ModifyFeatureTask")
                {
                    if (editorTool.Enabled)
                        editorTool.OnMouseMove(button, shift, x, y);
                }

                // The cursor hit test below uses this raw mouse position; the snapped
                // m_pPointCatched is kept for the next mouse down.
                IPoint currentPoint = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);
                IGeometry pGeometry = editSketch.Geometry as IGeometry;
                IHitTest pHitTest = pGeometry as IHitTest;
                IPoint catchPoint = new PointClass();
                double cacheDistance = 0;
                int vertexIdx = 0;
                int partIdx = 0;
                bool bolRight = false;
                esriGeometryHitPartType partType = esriGeometryHitPartType.esriGeometryPartNone;
                double cacheTolerance = ConvertPixelsToMapUnits(0);

                // Delete mode: the point is snapped first by the point snapper, then against the
                // sketch geometry, each step replacing m_pPointCatched only when it finds
                // something.
                if (currentCmd is CustomVertexDeleteCommandChinese)
                {
                    m_pPointCatched = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);

                    if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
                    {
                        ISnappingResult pSnappingResult = m_pPntSnapper.Snap(m_pPointCatched);
                        m_pSnappingFeedback.Update(pSnappingResult, 0);

                        if (pSnappingResult != null)
                        {
                            m_pPointCatched = pSnappingResult.Location;
                        }
                    }

                    #region 捕捉功能

                    string strSnapDescription = "";
                    IPoint pTemp = null;
                    // Sketch snapping also needs the framework-wide SnappingSketchFeedback switch;
                    // the foreground is redrawn before it so earlier feedback is cleared.
                    if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled && KGIS.Framework.EngineEditor.SnappingSketchFeedback.Enabled)
                    {
                        m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewForeground, null, null);
                        pTemp = SnappingSketch(m_pPointCatched, ref strSnapDescription);
                        if (pTemp != null)
                        {
                            m_pPointCatched = pTemp;
                        }
                    }

                    #endregion 捕捉功能
                    partType = esriGeometryHitPartType.esriGeometryPartVertex;
                }
                else if (currentCmd is CustomVertexInsertCommandChinese)
                {
                    m_pPointCatched = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);
                    if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled)
                    {
                        ISnappingResult pSnappingResult = m_pPntSnapper.Snap(m_pPointCatched);
                        m_pSnappingFeedback.Update(pSnappingResult, 0);

                        if (pSnappingResult != null)
                        {
                            m_pPointCatched = pSnappingResult.Location;
                        }
                    }

                    string strSnapDescription = "";
                    IPoint pTemp = null;
                    if (m_pSnappingEnv != null && m_pSnappingEnv.Enabled && KGIS.Framework.EngineEditor.SnappingSketchFeedback.Enabled)
                    {
                        m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewForeground, null, null);
                        pTemp = SnappingSketch(m_pPointCatched, ref strSnapDescription);
                        if (pTemp != null)
                        {
                            m_pPointCatched = pTemp;
                        }
                    }

                    partType = esriGeometryHitPartType.esriGeometryPartBoundary;
                }
                else
                {
                    // With no vertex command the hit test asks for no part type, and the cursor
                    // normally reverts to the inner tool's.
                    partType = esriGeometryHitPartType.esriGeometryPartNone;
                }

                pHitTest.HitTest(currentPoint, cacheTolerance, partType, catchPoint, ref cacheDistance, ref vertexIdx, ref partIdx, ref bolRight);

                // Example: in delete mode with the pointer within 10 pixels of a vertex, m_cursor
                // becomes the delete cursor handle; away from any vertex it becomes the inner
                // tool's cursor again.
                if (catchPoint.IsEmpty)
                {
                    m_cursor = editorTool.Cursor;
                }
                else
                {
                    if (partType == esriGeometryHitPartType.esriGeometryPartVertex && m_DeleteVertexCursor != null)
                    {
                        m_cursor = m_DeleteVertexCursor.Handle.ToInt32();
                    }
                    else if (partType == esriGeometryHitPartType.esriGeometryPartBoundary && m_InsertVertexCursor != null)
                    {
                        m_cursor = m_InsertVertexCursor.Handle.ToInt32();
                    }
                }

                #endregion 编辑顶点
            }
            else
            {
                // The first part of this check is enough here, since this branch runs only outside
                // vertex mode.
                if (IsMouseDown && !isEditVertex)
                    return;

                (m_engineEditor as IEngineEditSketch).SetEditLocation(x, y);

                if (editorTool.Enabled)
                    editorTool.OnMouseMove(button, shift, x, y);
            }
        }

        /// <summary>
        /// Left button only: records the screen point for the picker, closes a returned picker,
        /// switches to the modify task after a drag in vertex mode, forwards to the inner tool,
        /// then applies a pending vertex edit or leaves vertex mode. Finally, outside vertex mode
        /// and with a selection present, it checks for stacked features at the mouse-down point.
        /// </summary>
        public void OnMouseUp(int button, int shift, int x, int y)
        {
            try
            {
                if (button == 1)
                {
                    IsMouseDown = false;
                    PointToScreen(x, y);
                    CloseFrm();
                    MouseUpPoint = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);

                    // A drag counts only in vertex mode with a vertex command held; any difference
                    // in map coordinates between down and up, however small, counts.
                    bool bMove = (MouseUpPoint.X != MouseDownPoint.X || MouseUpPoint.Y != MouseDownPoint.Y) && isEditVertex && currentCmd != null;

                    if (bMove)
                    {
                        IEngineEditTask pEngineEditTask = m_engineEditor as IEngineEditTask;
                        pEngineEditTask = m_engineEditor.GetTaskByUniqueName("ControlToolsEditing_ModifyFeatureTask");
                        if (pEngineEditTask != null)
                        {
                            m_engineEditor.CurrentTask = pEngineEditTask;
                        }
                    }

                    if (editorTool.Enabled)
                        editorTool.OnMouseUp(button, shift, x, y);

                    // A current task other than modify ends vertex mode. With the modify task, or
                    // no task, a held delete or insert command edits the SketchGeometry, whose
                    // result replaces the sketch geometry, and ModifySketch commits the change.
                    if (m_engineEditor.CurrentTask != null && m_engineEditor.CurrentTask.UniqueName != "ControlToolsEditing_ModifyFeatureTask")
                    {
                        isEditVertex = false;
                    }
                    else if (currentCmd is CustomVertexDeleteCommandChinese)
                    {
                        SketchGeometry.DeleteVertexEdit();
                        editSketch.Geometry = SketchGeometry.Geometry;
                        editSketch.ModifySketch();
                    }
                    else if (currentCmd is CustomVertexInsertCommandChinese)
                    {
                        SketchGeometry.InsertVertexEdit();
                        editSketch.Geometry = SketchGeometry.Geometry;
                        editSketch.ModifySketch();
                    }

                    // The first selected feature is enough to tell whether anything is selected;
                    // with no selection the method stops here.
                    ISelection pSelection = m_hookHelper.FocusMap.FeatureSelection as ISelection;
                    IEnumFeatureSetup pEnumFeatureSetup = pSelection as IEnumFeatureSetup;
                    pEnumFeatureSetup.AllFields = true;
                    IEnumFeature pEnumFeature = pEnumFeatureSetup as IEnumFeature;
                    pEnumFeature.Reset();
                    IFeature pFeature = pEnumFeature.Next();

                    if (pFeature == null)
                    {
                        return;
                    }

                    #region 是否是 同一个要素 重复编辑
                    if (!isEditVertex)
                    {
                        SelectFeatureCount(MouseDownPoint);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("ControlsEditingEditTool > OnMouseUp异常：" + ex);
            }
        }

        /// <summary>
        /// Reads the first selected feature and finds a layer by its feature class's browse name.
        /// If no layer matches, or the match is not among the visible feature layers, the whole map
        /// selection is cleared. An empty selection changes nothing.
        /// </summary>
        private void ClearSel()
        {
            ISelection pSelection = m_hookHelper.FocusMap.FeatureSelection as ISelection;
            IEnumFeatureSetup pEnumFeatureSetup = pSelection as IEnumFeatureSetup;
            pEnumFeatureSetup.AllFields = true;
            IEnumFeature pEnumFeature = pEnumFeatureSetup as IEnumFeature;
            pEnumFeature.Reset();
            IFeature pFeature = pEnumFeature.Next();

            if (pFeature == null)
            {
                return;
            }
            var Ls = KGIS.Framework.Maps.MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();

            var layer = _MapService.GetFeatureLayerByName(((IDataset)(pFeature.Class as FeatureClass)).BrowseName);
            if (layer == null)
            {
                m_hookHelper.FocusMap.ClearSelection();
            }
            else
            {
                if (!Ls.Contains(layer))
                {
                    m_hookHelper.FocusMap.ClearSelection();
                }
            }
        }

        #endregion 接口实现

        #region 菜单

        /// <summary>
        /// Draws through the inner tool when it is enabled, then closes the picker if the target
        /// layer no longer has a selection.
        /// </summary>
        public void Refresh(int hdc)
        {
            if (editorTool.Enabled)
                editorTool.Refresh(hdc);

            IsExistSelect();
        }

        /// <summary>
        /// 创建节点编辑快捷菜单
        /// </summary>
        /// <returns></returns>
        public static IToolbarMenu CreateVertexContextMenu()
        {
            // Items are inserted at indexes 0 to 7; the true flags start a new menu group before
            // the sketch-delete and sketch-properties items.
            IToolbarMenu pmenu = new ToolbarMenuClass();

            pmenu.AddItem(new ControlsEditingVertexInsertCommandChinese(), -1, 0, false, esriCommandStyles.esriCommandStyleTextOnly);
            pmenu.AddItem(new ControlsEditingVertexDeleteCommandChinese(), -1, 1, false, esriCommandStyles.esriCommandStyleTextOnly);
            pmenu.AddItem(new ControlsEditingVertexMoveCommandChinese(), -1, 2, false, esriCommandStyles.esriCommandStyleTextOnly);
            pmenu.AddItem(new ControlsEditingVertexMoveToCommandChinese(), -1, 3, false, esriCommandStyles.esriCommandStyleTextOnly);
            pmenu.AddItem(new ControlsEditingSketchDeleteCommandChinese(), -1, 4, true, esriCommandStyles.esriCommandStyleTextOnly);
            pmenu.AddItem(new ControlsEditingSketchFinishCommandChinese(), -1, 5, false, esriCommandStyles.esriCommandStyleTextOnly);
            pmenu.AddItem(new ControlsEditingSketchFinishPartCommandChinese(), -1, 6, false, esriCommandStyles.esriCommandStyleIconAndText);
            pmenu.AddItem(new ControlsEditingSketchPropertiesCommandChinese(), -1, 7, true, esriCommandStyles.esriCommandStyleIconAndText);

            return pmenu;
        }

        /// <summary>
        /// 创建要素编辑快捷菜单
        /// </summary>
        /// <returns></returns>
        public static IToolbarMenu CreateEditContextMenu()
        {
            // Items at indexes 0 to 6; new groups start at clear, identify, zoom-to-selected and
            // attributes.
            IToolbarMenu pmenu = new ToolbarMenuClass();

            pmenu.AddItem(new ControlsEditingCopyCommandChinese(), -1, 0, false, esriCommandStyles.esriCommandStyleIconAndText);
            pmenu.AddItem(new ControlsEditingPasteCommandChinese(), -1, 1, false, esriCommandStyles.esriCommandStyleIconAndText);
            pmenu.AddItem(new ControlsEditingClearCommandChinese(), -1, 2, true, esriCommandStyles.esriCommandStyleIconAndText);
            pmenu.AddItem(new ControlsMapIdentifyToolClassChinese(), -1, 3, true, esriCommandStyles.esriCommandStyleIconAndText);
            pmenu.AddItem(new ControlsZoomToSelectedCommandClassChinese(), -1, 4, true, esriCommandStyles.esriCommandStyleIconAndText);
            pmenu.AddItem(new ControlsClearSelectionCommandChinese(), -1, 5, false, esriCommandStyles.esriCommandStyleIconAndText);
            pmenu.AddItem(new ControlsEditingAttributeCommandChinese(), -1, 6, true, esriCommandStyles.esriCommandStyleIconAndText);
            return pmenu;
        }

        #endregion 菜单

        #region 同一个要素被编辑

        //被选中的图层进行要素的选择，判断被选中的要素的数量（当数量大于1时进行编辑要素的选择）
        public void SelectFeatureCount(IPoint point)
        {
            //模拟被选中的图层进行要素的选择
            layer = (m_engineEditor as EngineEditorClass).TargetLayer;

            // Without a target layer there is nothing to identify, and the picker is left as it
            // is.
            if (layer == null)
                return;

            IIdentify pIdentify = layer as IIdentify;
            pFeatureLayer = layer as IFeatureLayer;

            // Identifies the target layer's features at the map point; none or exactly one result
            // does nothing, two or more fill the ID list and may open the picker.
            IArray pArray = pIdentify.Identify(point as IGeometry);
            if (pArray == null || pArray.Count == 0)
            {
                return;
            }
            //判断被选中的要素的数量（当数量大于1时进行编辑要素的选择）
            if (pArray.Count > 1)
            {
                if (listSelectObjectID == null)
                {
                    listSelectObjectID = new List<int>();
                }
                listSelectObjectID.Clear();

                for (int i = 0; i < pArray.Count; i++)
                {
                    // Results that are not row identify objects are skipped and add no ID.
                    IRowIdentifyObject pRowIdentify = pArray.get_Element(i) as IRowIdentifyObject;
                    if (pRowIdentify == null)
                        continue;

                    IFeature pFeature = pRowIdentify.Row as IFeature;

                    // Features without an object ID are released without being listed.
                    if (pFeature.HasOID)
                    {
                        listSelectObjectID.Add(pFeature.OID);
                    }
                    ComReleaser.ReleaseCOMObject(pFeature);
                }
                // A new picker is opened when none is held or the held one reports bReturn as
                // false; the previous reference is replaced.
                if (frmFeaSelect == null || frmFeaSelect.bReturn == false)
                {
                    //提供选择
                    frmFeaSelect = ShowFeatureSelected();
                }
            }
        }

        // The picker is a WPF window: its lines are kept out of SelectFeatureCount, so the
        // selection work runs where there is no WPF.
        private object ShowFeatureSelected()
        {
            // The picker gets the hook helper and the collected IDs, is placed at the last
            // mouse-up screen position, is kept off the taskbar and is shown through
            // ShowInMainForm with false.
            FrmFeatureSelected frm = new FrmFeatureSelected(m_hookHelper, listSelectObjectID);
            frm.Left = pointnew.X;
            frm.Top = pointnew.Y;
            frm.ShowInTaskbar = false;
            frm.ShowInMainForm(false);
            return frm;
        }

        /// <summary>
        /// Converts a map-control client point to screen coordinates through the map service and
        /// keeps it for placing the picker.
        /// </summary>
        public System.Drawing.Point PointToScreen(int x, int y)
        {
            pointnew = _MapService.PointToScreen(new System.Drawing.Point(x, y));

            return pointnew;
        }

        /// <summary>
        /// Closes the picker only when it reports bReturn as true, then drops the reference so the
        /// next stacked-feature click can open a new one.
        /// </summary>
        public void CloseFrm()
        {
            if (frmFeaSelect != null && frmFeaSelect.bReturn == true)
            {
                frmFeaSelect.Close();
                frmFeaSelect = null;
            }
        }

        //判断是否有被选中的要素
        public void IsExistSelect()
        {
            try
            {
                // The target layer is fetched only when not cached; afterwards the cached layer is
                // used even if the editor's target changes.
                if (layer == null)
                {
                    layer = (m_engineEditor as EngineEditorClass).TargetLayer;
                    if (layer == null)
                    {
                        return;
                    }
                    pFeatureLayer = layer as IFeatureLayer;
                }
                // The selection set is read fresh on each call, so selection changes made
                // elsewhere are seen.
                pSelectionSet = (pFeatureLayer as IFeatureSelection).SelectionSet;

                IEnumIDs EnumIDs = pSelectionSet.IDs;
                EnumIDs.Reset();
                // IEnumIDs.Next returns -1 once the IDs are exhausted, so any ID of 0 or more
                // means a selection exists and the picker stays open.
                if (EnumIDs.Next() >= 0)
                {
                    return;
                }
                //关掉窗体
                CloseFrm();
            }
            catch (Exception ex)
            {
                LogAPI.Debug("要素是否被选中判断异常:" + ex);
            }
        }

        #endregion 同一个要素被编辑
    }
}
