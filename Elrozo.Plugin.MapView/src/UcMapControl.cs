/*
 * A map document view that hosts the map control, builds its toolbars from menu data, and loads,
 * saves and closes projects. Loading rebuilds the map: LoadProject(string) first resets to an
 * empty template map through CloseProject, then writes the project's stored map data to a hidden
 * document file, opens it, adds image layers and swaps the map in through the controls
 * synchronizer. SaveProject does the reverse and stores the document bytes and the view extent
 * back into the project. The projectInfo field is set by every load path and cleared by
 * CloseProject. Mouse handlers add right-button and middle-button panning, and many helpers find,
 * filter and select layers and features in the current map.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Linq;
using KGIS.Framework.Maps;
using System.Collections;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.ADF;
using KGIS.Framework.Maps.Handlers;
using KGIS.Framework.Utils;
using KGIS.Framework.Platform;
using DevExpress.XtraBars;
using KGIS.Framework.Views;
using UIShell.OSGi;
using Elrozo.PluginServiceInterface;
using KGIS.Framework.Platform.Entity;
using KGIS.Framework.Utils.Helper;
using Path = System.IO.Path;
using Point = System.Drawing.Point;
using Application = System.Windows.Forms.Application;
using KGIS.Framework.Menus;
using KGIS.Framework.Menus.Entities;
using KGIS.Framework.Commands;
using DevExpress.XtraEditors;
using KGIS.Framework.Core;
using KGIS.Framework.AE;
using System.Runtime.InteropServices;

namespace Elrozo.Plugin.MapView
{
    public class UcMapControl : UserControl, IMapService, IKMap, IDocumentView2, IDocumentView, IDockManage
    {
        #region 变量
        /// <summary>
        /// Created on first read of CtlsSynchronizer. Every map swap in this class goes through it,
        /// so the TOC hook and any page layout stay tied to the same map.
        /// </summary>
        private ControlsSynchronizer _CtrlSynchronizer;
        /// <summary>
        /// Created on the first mouse down and then reused. It is only read to check whether an
        /// edit session is running before right-click panning replaces the current tool.
        /// </summary>
        private IEngineEditor editor = null;
        //命令管理对象
        private ICommandManager _CmdManager;
        /// <summary>
        /// The table-of-contents control object handed in by the bundle constructor. It is
        /// registered with the synchronizer so that control follows map replacements.
        /// </summary>
        private object TocHook = null;
        /// <summary>
        /// A pan tool kept apart from the control's current tool. It drives middle-button panning
        /// without changing the tool the user picked.
        /// </summary>
        private ControlsMapPanToolClass panTool = null;

        /// <summary>
        /// Set by LoadProject, LoadMap and LoadProjectByMxd, and set to null by CloseProject.
        /// GetDefaultWorkspace reads its database paths, and GetProjectInfo returns it.
        /// </summary>
        private ProjectInfo projectInfo = null;
        //文件夹
        private string m_FolderPath = string.Empty;
        //是否是加载文件
        private bool m_IsLoad = true;
        //记录文件列表的xml文件的路径
        private string m_XmlPath = AppDomain.CurrentDomain.BaseDirectory + @"\ProjectPath.xml";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private ESRI.ArcGIS.Controls.AxMapControl axMapControl;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        #endregion

        #region 属性,对象,事件
        /// <summary>
        /// Exposes the designer's dock manager to hosts. The constructor assigns it after
        /// InitializeComponent has created the manager.
        /// </summary>
        public DevExpress.XtraBars.Docking.DockManager dockManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Raised at the end of a successful LoadProject(string), after the recent-project record
        /// has been written, with the loaded ProjectInfo in the arguments.
        /// </summary>
        public event OpenedProjectHandler ProjectOpened;

        /// <summary>
        /// Raised by CloseProject after the map has been reset, and also at the end of
        /// LoadProjectByMxd. Sender is this control and the arguments are null.
        /// </summary>
        public event EventHandler ProjectClosed;

        public event EventHandler OnSelectionChanged;

        public event MouseEventHandler MapContainerMouseWheel;
        #endregion

        #region UcMapControl
        /// <summary>
        /// InitializeComponent must run first, because the handlers below are attached to the map
        /// control and panel it creates. Keyboard scrolling is switched off, so arrow keys do not
        /// pan the map.
        /// </summary>
        public UcMapControl()
        {
            InitializeComponent();
            this.Header = "地图数据";
            this.AllowClose = false;
            this.IsActive = true;
            this.AllowFloat = false;//20190621取消悬浮窗口，防止双击方式还原时，比原大，全屏显示时，未还原变大显示在最外面
            this.axMapControl.AutoKeyboardScrolling = false;

            this.axMapControl.OnMouseDown += AxMapControl_OnMouseDown;
            this.axMapControl.OnMouseMove += AxMapControl_OnMouseMove;
            this.axMapControl.OnMouseUp += AxMapControl_OnMouseUp;
            this.axMapControl.OnSelectionChanged += PMapCtrl_OnSelectionChanged;
            this.panel1.MouseWheel += MapCtrlContainer_MouseWheel;
            dockManager = this.dockManager1;
        }
        /// <summary>
        /// Forwards wheel events from the panel that hosts the map control, so hosts can subscribe
        /// without reaching into the child controls.
        /// </summary>
        private void MapCtrlContainer_MouseWheel(object sender, MouseEventArgs e)
        {
            MapContainerMouseWheel?.Invoke(sender, e);
        }

        /// <summary>
        /// Relays the map control's selection-changed event to this control's own
        /// OnSelectionChanged subscribers.
        /// </summary>
        private void PMapCtrl_OnSelectionChanged(object sender, EventArgs e)
        {
            OnSelectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Button value 4 is the middle button. Releasing it ends a middle-button pan. The pan tool
        /// is sent a left-button (1) release because it reacts only to left-button events. It is
        /// then deactivated and the graphics phase is redrawn, so the chosen tool stays current.
        /// </summary>
        private void AxMapControl_OnMouseUp(object sender, IMapControlEvents2_OnMouseUpEvent e)
        {
            if (e.button == 4 && panTool != null && panTool.Enabled)
            {
                panTool.OnMouseUp(1, e.shift, e.x, e.y);
                panTool.Deactivate();
                axMapControl.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, axMapControl.ActiveView.Extent);
            }
        }

        /// <summary>
        /// During a middle-button drag, move events go to the hidden pan tool as left-button moves.
        /// Every move, with any button, also writes the map coordinates to the status bar with
        /// three decimals, plus the map-unit enum value. A move to (1234.5, 678.25) shows
        /// X:1234.500 and Y:678.250.
        /// </summary>
        private void AxMapControl_OnMouseMove(object sender, IMapControlEvents2_OnMouseMoveEvent e)
        {
            if (e.button == 4)
            {
                if (panTool != null && panTool.Enabled)
                {
                    Cursor = Cursors.Hand;
                    panTool.OnMouseMove(1, e.shift, e.x, e.y);
                }
            }
            //状态栏显示当前坐标和地图单位信息
            Platform.Instance.UpdateStateBar("", string.Format("X:{0:F3}   Y:{1:F3}   Unit {2}", e.mapX, e.mapY, axMapControl.Map.MapUnits));
        }

        /// <summary>
        /// The editor is created lazily, so that later edit-state checks always have an object to
        /// query.
        /// </summary>
        private void AxMapControl_OnMouseDown(object sender, IMapControlEvents2_OnMouseDownEvent e)
        {
            if (editor == null)
                editor = new EngineEditorClass();
            // Right button (2). A new pan tool becomes current when no tool is set. It also
            // becomes current when the tool is not already a pan tool and no edit session is
            // running. While editing, an active tool is left in place.
            if (e.button == 2)
            {
                if (axMapControl.CurrentTool == null ||
                    (axMapControl.CurrentTool.GetType() != typeof(ControlsMapPanToolClass)
                    && editor.EditState != esriEngineEditState.esriEngineStateEditing))
                {
                    ControlsMapPanToolClass t = new ControlsMapPanToolClass();
                    t.OnCreate(axMapControl.Object);
                    axMapControl.CurrentTool = t;
                }
            }
            else if (e.button == 4)
            {
                // Middle button (4). The pan tool is created once against the map control object
                // and then reused. The press is sent as a left-button press because the tool only
                // reacts to left-button events.
                if (panTool == null)
                {
                    panTool = new ControlsMapPanToolClass();
                    panTool.OnCreate(axMapControl.Object);
                }
                Cursor = Cursors.Hand;
                panTool.OnMouseDown(1, e.shift, e.x, e.y);
            }
        }

        /// <summary>
        /// The order matters. The TOC hook must be registered with the synchronizer before the map
        /// is activated, and the service is published last, once the control is fully wired.
        /// </summary>
        public UcMapControl(IBundleContext pContext, object pTocHook = null)
            : this()
        {
            //添加工程加载需要的组件
            TocHook = pTocHook;
            CtlsSynchronizer.AddFrameworkControl(TocHook);//给ControlsSynchronizer类添加相关的控件
            CtlsSynchronizer.ActivateMap();                 //激活地图控件
            InitService(pContext);
        }

        /// <summary>
        /// Registers this instance as the IMapService in the bundle context. Other plugins then
        /// reach the map through that interface.
        /// </summary>
        public void InitService(IBundleContext context)
        {
            context.AddService<IMapService>(this);//把maptoolbar中地图控件的操作添加到IMapService中
        }
        #endregion
        #region 地图工程加载
        #region 创建地图数据
        /// <summary>
        /// 获取地图中图层的默认工作空间   如果存在 则赋值 如果不存在则为null
        /// </summary>
        /// <param name="pMap"></param>
        /// <returns></returns>
        private IWorkspace GetDefaultWorkspace(IMap pMap = null)
        {
            // Scans feature layers for a local workspace that is not one of the project's own
            // databases. The result feeds the spatial reference lookup in the load methods.
            // Because the loop never breaks, the last qualifying layer in enumeration order
            // decides the workspace. If none qualifies, the result is null.
            IWorkspace val = null;
            try
            {
                // Enumerates the control's current map by default. When a map is passed in, such
                // as one just opened from a document, that map is enumerated instead. Passing true
                // for recursive also visits layers inside group layers.
                IEnumLayer pEnumLayer = axMapControl.Map.get_Layers(null, true);
                if (pMap != null)
                    pEnumLayer = pMap.get_Layers(null, true);
                #region 便利地图中的图层
                pEnumLayer.Reset();
                ILayer pLayer = null;
                while ((pLayer = pEnumLayer.Next()) != null)
                {
                    if (!(pLayer is IFeatureLayer))
                        continue;
                    IFeatureLayer pFLayer = pLayer as IFeatureLayer;
                    if (IsRemoteDatabase(pFLayer))
                        continue;
                    if (pFLayer.FeatureClass == null || !(pFLayer is IDataset))
                        continue;
                    if ((pFLayer as IDataset).Workspace == null)
                        continue;
                    if (pFLayer is IDataset)
                    {
                        string pPath = (pFLayer as IDataset).Workspace.PathName;
                        // A workspace is kept only if its path differs from all three database
                        // paths held by projectInfo. So a layer stored in the project database
                        // never sets the default workspace.
                        if (!projectInfo.GetProjDBPath().Equals(pPath)
                                && !projectInfo.GetSchemeDBPath().Equals(pPath)
                                && !projectInfo.GetDHZSDBPath().Equals(pPath))
                        {
                            val = (pFLayer as IDataset).Workspace;
                        }
                    }
                }
                #endregion
                return val;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Returns true only when the layer has a feature class whose workspace is an enterprise
        /// (remote) database. A null layer or a null feature class gives false.
        /// </summary>
        private bool IsRemoteDatabase(IFeatureLayer pLayer)
        {
            bool ret = false;
            try
            {
                if (pLayer != null)
                {
                    if (pLayer.FeatureClass != null && ((IDataset)(pLayer.FeatureClass as FeatureClass)).Workspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }
        /// <summary>
        /// 获取数据集要素类的名称
        /// </summary>
        /// <param name="paramDS"></param>
        /// <returns></returns>
        private string GetClassShortName(IDataset paramDS)
        {
            // A null dataset gives an empty string. Otherwise the browse name is upper-cased
            // before the prefix is cut off, so callers compare against upper-case names.
            if (paramDS == null)
            {
                return "";
            }
            else
            {
                return this.GetClassShortName(paramDS.BrowseName.ToUpper());
            }

        }
        /// <summary>
        /// 返回要素类的名称
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        private string GetClassShortName(string paramName)
        {
            string fcName = paramName;
            // Keeps the text after the last dot. "OWNER.ROADS" gives "ROADS", and a name with no
            // dot is returned unchanged.
            int indexLastOf = paramName.LastIndexOf(".");
            if (indexLastOf >= 0)
            {
                fcName = paramName.Substring(indexLastOf + 1);
            }
            return fcName;
        }

        /// <summary>
        /// 递归获取 当前组合图层下的 所有的 图层列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="groupLayer"></param>
        /// <returns></returns>
        public List<T> GetAllLayerInGroupLayer<T>(ICompositeLayer groupLayer)
        {
            // Walks the group depth-first and keeps the children's order. Nested composite layers
            // are expanded instead of being returned. A null or empty group gives an empty list.
            List<T> layerList = new List<T>();
            if (groupLayer != null && groupLayer.Count > 0)
            {
                for (int idx = 0; idx < groupLayer.Count; ++idx)
                {
                    ILayer layer = groupLayer.get_Layer(idx);
                    // Annotation layers are composite too, but they are treated as leaf layers
                    // here. So they can themselves be returned when T matches, and their classes
                    // are not expanded.
                    if (layer is ICompositeLayer && !(layer is IAnnotationLayer))   //IAnnotationLayer为标注层
                    {
                        List<T> list = GetAllLayerInGroupLayer<T>(layer as ICompositeLayer);
                        layerList.AddRange(list);
                    }
                    else
                    {
                        if (layer is T)
                        {
                            layerList.Add((T)layer);
                        }
                    }
                }
            }
            return layerList;
        }


        /// <summary>
        /// 递归获取 当前组合图层下的 所有的 图层列表（添加了显隐判断）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="groupLayer"></param>
        /// <returns></returns>
        public List<T> GetAllVisibleLayerInGroupLayer<T>(ICompositeLayer groupLayer)
        {
            // Works like GetAllLayerInGroupLayer, but prunes hidden branches. A hidden group is
            // not expanded and hidden leaves are skipped. Leaves also need the current map scale
            // to fall inside their visible range.
            List<T> layerList = new List<T>();
            if (groupLayer != null && groupLayer.Count > 0)
            {
                for (int idx = 0; idx < groupLayer.Count; ++idx)
                {
                    ILayer layer = groupLayer.get_Layer(idx);
                    if (layer is ICompositeLayer && layer.Visible && !(layer is IAnnotationLayer)) //IAnnotationLayer为标注层
                    {
                        layerList.AddRange(GetAllVisibleLayerInGroupLayer<T>(layer as ICompositeLayer));
                    }
                    else
                    {
                        if (layer is T && layer.Visible)
                        {
                            // A scale of 0 means no limit. MinimumScale is the zoomed-out bound
                            // and MaximumScale the zoomed-in bound. With Min 100000 and Max 1000,
                            // a map at 1:5000 passes. At 1:200000 the first test fails, and at
                            // 1:500 the second fails.
                            if (
                                ((layer.MinimumScale == 0 || layer.MinimumScale > axMapControl.MapScale) &&
                                (layer.MaximumScale == 0 || layer.MaximumScale < axMapControl.MapScale)))
                                //判断图层显示比例尺范围
                                layerList.Add((T)layer);
                        }
                    }
                }
            }
            return layerList;
        }
        #endregion

        /// <summary>
        /// Turns one menu entry into a bar item. It sets the caption, images and shortcut, wires
        /// the shared click handler, and places the command object in Tag. ItemType must be blank
        /// or one of the three names the string overload knows. Any failure is logged and rethrown
        /// to InitMapTools.
        /// </summary>
        private DevExpress.XtraBars.BarItem CreateItem(MenuItemEntity itemEntity, object pHook)
        {
            try
            {
                string itemType = itemEntity.ItemType;
                DevExpress.XtraBars.BarItem item = CreateItem(itemType);
                item.Caption = itemEntity.Name;
                item.Glyph = itemEntity.GetSmallImage();
                item.LargeGlyph = itemEntity.GetLargeImage();
                Type type = item.GetType();
                // Some bar item types have their own Text property. It is set by reflection when
                // present, so it matches the caption.
                var pInfo = type.GetProperty("Text");
                if (pInfo != null)
                    pInfo.SetValue(item, itemEntity.Name, null);
                //快捷键
                if (!String.IsNullOrWhiteSpace(itemEntity.ShortcutKeys))
                {
                    // Three shortcut forms are accepted. "Shift+F5" is parsed as Keys.F5 with a
                    // Shift modifier. "Ctrl+S" loses its plus sign and is parsed as the Shortcut
                    // member CtrlS. A plain "F5" is parsed as Keys. A name that does not parse
                    // becomes the enum default through GetObj.
                    if (itemEntity.ShortcutKeys.Contains("+"))
                    {
                        if (itemEntity.ShortcutKeys.StartsWith("Shift"))
                        {
                            Keys keys = GetObj<Keys>(itemEntity.ShortcutKeys.Replace("Shift+", ""));
                            item.ItemShortcut = new BarShortcut(Keys.Shift, keys);

                        }
                        else
                        {
                            Shortcut shortcut = GetObj<Shortcut>(itemEntity.ShortcutKeys.Replace("+", "").Trim());
                            item.ItemShortcut = new BarShortcut(shortcut);
                        }
                    }
                    else
                    {
                        Keys shortcut = GetObj<Keys>(itemEntity.ShortcutKeys);
                        item.ItemShortcut = new BarShortcut(shortcut);
                    }
                }
                // Every item shares one click handler. That handler chooses its action from the
                // type of the object stored in Tag.
                item.ItemClick += Item_ItemClick;
                string cmdId = itemEntity.CommandId;
                if (!string.IsNullOrEmpty(cmdId))
                {
                    if (_CmdManager != null)
                    {
                        // Commands are registered only when a command manager has been found, so
                        // items built before InitMapTools obtains one carry no Tag. Plain ICommand
                        // objects are initialised against the map control object here. Menu
                        // commands are not.
                        item.Tag = _CmdManager.AddCmd(itemEntity.CommandId, itemEntity.Bundle, pHook);
                        //自定义命令在此执行初始化
                        if (item.Tag is ICommand && !(item.Tag is IMenuCommand))
                        {
                            (item.Tag as ICommand).OnCreate(axMapControl.Object);
                        }
                    }
                }
                //控件处理
                if (item is BarCheckItem && item.Tag is ICommand)
                {
                    (item as BarCheckItem).Checked = (item.Tag as ICommand).Checked;
                    (item as BarCheckItem).Enabled = (item.Tag as ICommand).Enabled;
                }
                else if (item is BarEditItem && item.Tag is ICombox)
                {
                    // Combo-box commands receive the bar edit item, so they can manage the editor
                    // they are shown in.
                    ICombox combox = item.Tag as ICombox;
                    combox.SetBarEditItem(item);
                }
                return item;
            }
            catch (Exception ex)
            {
                LogAPI.Debug(string.Format("创建菜单项 时异常，异常信息如下："));
                LogAPI.Debug(ex);
                LogAPI.Debug(string.Format("创建菜单项 时异常信息结束"));
                throw ex;
            }
        }

        /// <summary>
        /// Parses an enum member by name, case-sensitively. A failure is logged and gives
        /// default(T). For Keys and Shortcut that default is None, which leaves an item without a
        /// working shortcut instead of stopping the menu build.
        /// </summary>
        private T GetObj<T>(string pStr)
        {
            T t = default(T);
            try
            {
                t = (T)System.Enum.Parse(typeof(T), pStr);
            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex);
            }
            return t;
        }

        #region 菜单处理代码


        private void Item_ItemClick(object sender, ItemClickEventArgs e)
        {
            DevExpress.XtraBars.BarItem item = e.Item;
            if (item == null || item.Tag == null) return;
            try
            {
                // ITool is tested before ICommand. An object that implements both is made the
                // current tool through SetCurrentTool instead of being clicked. Exceptions from a
                // command are logged with the item caption and are not rethrown.
                if (item.Tag is ITool)
                {
                    SetCurrentTool(item.Tag);
                }
                else if (item.Tag is ICommand)
                {
                    (item.Tag as ICommand).OnClick();
                    if (item is BarCheckItem)
                    {
                        (item as BarCheckItem).Checked = (item.Tag as ICommand).Checked;
                    }
                }
                else if (item.Tag is IMenuCommand)
                {
                    (item.Tag as IMenuCommand).OnClick();
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug(string.Format("执行【{0}】命令异常，异常信息如下：", item.Caption));
                LogAPI.Debug(ex);
                LogAPI.Debug(string.Format("异常信息结束"));
            }
        }

        /// <summary>
        /// Maps the type name, compared in lower case, to a bar item class. Blank gives a button,
        /// "toolitem" gives a check item so the active tool can show as checked, and "combobox"
        /// gives an edit item. Any other name returns null.
        /// </summary>
        private DevExpress.XtraBars.BarItem CreateItem(string itemType)
        {
            if (string.IsNullOrWhiteSpace(itemType)) return new DevExpress.XtraBars.BarButtonItem();
            DevExpress.XtraBars.BarItem item = null;
            switch (itemType.ToLower())
            {
                case "cmditem":
                    item = new DevExpress.XtraBars.BarButtonItem();
                    break;
                case "toolitem":
                    item = new DevExpress.XtraBars.BarCheckItem();
                    break;
                case "combobox":
                    item = new DevExpress.XtraBars.BarEditItem();
                    break;
            }
            return item;
        }
        /// <summary>
        /// Zooms to the union of the features' envelopes plus a 20 m margin. The first feature
        /// seeds the box, so the list must hold at least one feature. Otherwise the index throws
        /// and the catch shows and logs the error.
        /// </summary>
        private void MoveToCenter(List<IFeature> pFeatures)
        {
            try
            {
                IEnvelope pEnvelope = new EnvelopeClass();
                // The first envelope comes from ShapeCopy, a copy of the geometry, so growing it
                // below leaves the feature's own shape untouched. Each later feature only pushes
                // out whichever bounds exceed the current box.
                pEnvelope = pFeatures[0].ShapeCopy.Envelope;
                for (int i = 1; i < pFeatures.Count; i++)
                {
                    if (pEnvelope.XMax < pFeatures[i].ShapeCopy.Envelope.XMax) pEnvelope.XMax = pFeatures[i].ShapeCopy.Envelope.XMax;
                    if (pEnvelope.XMin > pFeatures[i].ShapeCopy.Envelope.XMin) pEnvelope.XMin = pFeatures[i].ShapeCopy.Envelope.XMin;
                    if (pEnvelope.YMax < pFeatures[i].ShapeCopy.Envelope.YMax) pEnvelope.YMax = pFeatures[i].ShapeCopy.Envelope.YMax;
                    if (pEnvelope.YMin > pFeatures[i].ShapeCopy.Envelope.YMin) pEnvelope.YMin = pFeatures[i].ShapeCopy.Envelope.YMin;
                }

                //确保范围的矩形框是完全选择框查询的几何范围
                pEnvelope.Project((this.Hook as IMapControlDefault).SpatialReference);
                IUnitConverter pUnitConv = new UnitConverterClass();
                // The 20 m margin is converted into map units. In a metre-based map it stays 20,
                // so a box from 100 to 300 in X becomes 80 to 320 before it is set as the extent.
                double dist = pUnitConv.ConvertUnits(20, esriUnits.esriMeters, (this.Hook as IMapControlDefault).MapUnits);
                pEnvelope.PutCoords(pEnvelope.XMin - dist, pEnvelope.YMin - dist, pEnvelope.XMax + dist, pEnvelope.YMax + dist);

                (this.Hook as IMapControlDefault).ActiveView.Extent = pEnvelope;
                (this.Hook as IMapControlDefault).ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, (this.Hook as IMapControlDefault).ActiveView.Extent);
            }
            catch (Exception ex)
            {
                KGIS.Framework.Utils.Helper.MessageHelper.ShowError("操作异常！异常信息：" + ex.Message);
                LogAPI.Debug(ex);
            }
        }
        #endregion

        #region 打开工程

        /// <summary>
        /// 自动打开工程
        /// </summary>
        public void LoadProject()
        {
            // Opens a recent project automatically. It picks the first record whose extension
            // matches the suffix for the current system type, loads it and then sets the work and
            // folder paths. It returns quietly when there is no match or the file is missing, and
            // it logs any exception instead of throwing.
            try
            {
                //获取系统登陆时的数据路径
                string folderList = GetDataPath();
                string prjPath = string.Empty;
                //读取配置文件 获取工程文件
                string TmplatePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"工作空间\模板\外业调绘");
                // Default suffix. It is kept for any system type the switch below does not name.
                string Suffix = ".KBG"; //工程文件后缀名
                if (File.Exists(SysAppPath.GetRecentOpenProjectRecordConfigPath()))
                {//判断是否存在配置文件
                    #region 查找配置文件中最新的工程文件

                    XmlDocument xml = new XmlDocument();
                    xml.Load(SysAppPath.GetRecentOpenProjectRecordConfigPath());
                    //加载配置文件第一个工程文件
                    string[,] recordList = null;
                    SysConfigsOprator sysConfigsOperator = new SysConfigsOprator();
                    recordList = sysConfigsOperator.GetRecentOpenProjectRecordList();
                    //工程文件后缀
                    switch (Platform.Instance.SystemType)
                    {
                        case SystemTypeEnum.KTTG:
                            Suffix = ".KBG";
                            break;
                        case SystemTypeEnum.KZPYCJ:
                        case SystemTypeEnum.KZNCYCJ:
                            Suffix = ".prj";
                            break;
                        case SystemTypeEnum.KYTSJC:
                            Suffix = ".KAP";
                            break;
                    }
                    if (recordList != null)
                    {
                        // The record table has three columns, with the path in column 1, so Length
                        // / 3 is the row count. Given rows a.prj and b.KBG with the .KBG suffix,
                        // the loop stops at b.KBG. If no row matches, prjPath is left as the last
                        // row's path, and the extension check below then returns.
                        for (int i = 0; i < recordList.Length / 3; i++)
                        {
                            prjPath = recordList[i, 1].ToString();
                            //判断路径是否为工程文件
                            string ext = Path.GetExtension(prjPath);
                            if (ext.ToLower() == Suffix.ToLower())
                            {//找到工程文件返回路径
                                break;
                            }
                        }
                    }
                    #endregion
                }
                // Reached with an empty path when the record file or the table is missing.
                // Returning here skips the path setup, because no project was loaded.
                if (!string.IsNullOrEmpty(prjPath) && File.Exists(prjPath))
                {
                    string currentSuffix = Path.GetExtension(prjPath);//当前加载工程文件的后缀
                    if (currentSuffix.ToUpper() == Suffix.ToUpper())
                    {
                        folderList = Path.GetDirectoryName(prjPath);
                        //加载工程文件
                        LoadProject(prjPath);//文件完整路径 
                    }
                    else
                    {//不是工程文件返回
                        return;
                    }
                }
                else
                {
                    return;
                }
                // The work path and both folder paths are set from the loaded file's directory.
                // This replaces the generated default folder from GetDataPath.
                Platform.Instance.Progress.SetWorkPath(Path.GetDirectoryName(prjPath));
                MapsManager.Instance.MapService.SetFolderPath(folderList);
                Platform.Instance.ViewManager.SetFilePath(folderList);
            }
            catch (Exception ex)
            {
                LogAPI.Debug(string.Format("执行命令异常，异常信息如下：", 0));
                LogAPI.Debug(ex);
                LogAPI.Debug(string.Format("异常信息结束"));
            }
        }
        //复制文件夹
        public bool DirectoryCopy(string sourceDir, string targetDirPath)
        {
            // Copies sourceDir as a subfolder of targetDirPath. For example, C:\a\tpl into D:\w
            // gives D:\w\tpl. Existing files are overwritten. A missing source gives false. Any IO
            // failure is logged and also gives false, and copies already made are kept.
            try
            {
                //如果不存在该文件夹，则返回
                if (!Directory.Exists(sourceDir))
                    return false;
                //如果不存在该文件夹,则创建
                string dirPath = targetDirPath + "\\" + Path.GetFileName(sourceDir);
                // Creating the target folder up front lets File.Copy below write into it. The
                // method is recursive, so each level creates its own folder.
                if (!Directory.Exists(dirPath))
                    Directory.CreateDirectory(dirPath);
                //先获取所有文件夹
                string[] directNames = Directory.GetDirectories(sourceDir);
                //获取所有文件
                string[] fileNames = Directory.GetFiles(sourceDir);
                #region 复制文件夹下的文件
                if (fileNames.Length != 0)
                {
                    foreach (string item in fileNames)
                    {
                        string strItem = Path.GetFileName(item);
                        File.Copy(sourceDir + "\\" + strItem, dirPath + "\\" + strItem, true);
                    }
                }
                #endregion
                #region 递归复制
                if (directNames.Length != 0)
                {
                    foreach (string item in directNames)
                    {
                        string strItem = Path.GetFileName(item);
                        Directory.CreateDirectory(dirPath + "\\" + strItem);
                        // The recursive call copies the child folder into the path created just
                        // before it, under the same name.
                        DirectoryCopy(item, dirPath);
                    }
                }
                #endregion
                return true;
            }
            catch (Exception err)
            {
                LogAPI.Debug("新建工程 页面 中 文件夹复制 时失败" + "，异常原因: " + (err == null ? null : err.ToString()) + " ; ");
                return false;
            }
        }

        /// <summary>
        /// 加载地图的方法
        /// </summary>
        private void LoadMap(string filePath)
        {
            // Loads a map document directly as the current map. It builds a fresh ProjectInfo from
            // the file name and replaces the synchronizer's map. It raises no events, and
            // exceptions go to the caller.
            try
            {
                axMapControl.CurrentTool = null;
                projectInfo = new ProjectInfo();
                projectInfo.ProjName = Path.GetFileNameWithoutExtension(filePath);
                projectInfo.ProjSuffix = Path.GetExtension(filePath);
                projectInfo.ProjDir = Path.GetDirectoryName(filePath);

                IMapDocument mapDoc = new MapDocumentClass();//地图文档
                mapDoc.Open(filePath, "");//打开mxd文件
                IMap map = mapDoc.get_Map(0);//获取mxd中的地图图层
                if (map == null) return;
                map.Name = projectInfo.ProjName;

                // The map takes the spatial reference of the default local workspace's dataset. It
                // changes only when that reference is found and differs. When no workspace
                // qualifies, the document's own reference stays.
                ISpatialReference sr = GeoDBAPI.GetGeoDatasetSpatialReference(GetDefaultWorkspace(map));
                if (map.SpatialReference != sr && sr != null)
                {
                    map.SpatialReference = sr;
                }

                IActiveView view = map as IActiveView;
                // The document is told which view is active before the map is handed to the
                // synchronizer. The document is closed only after the map control has taken the
                // map and the file name.
                mapDoc.SetActiveView(view);
                CtlsSynchronizer.ReplaceMap(map);
                axMapControl.DocumentFilename = filePath;
                mapDoc.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取工程文件的保存路径
        /// </summary>
        /// <returns></returns>
        private string GetDataPath()
        {
            // Builds a new folder path: a fixed prefix plus a 14-digit yyyyMMddHHmmss local
            // timestamp. It goes under D:\ if that drive exists, otherwise under E:\, otherwise on
            // the desktop. The folder is not created here, and an exception gives an empty string.
            string sPath = string.Empty;
            try
            {
                sPath = "调绘助手" + DateTime.Now.ToString("yyyyMMddHHmmss");
                if (Directory.Exists("D:\\"))
                {
                    sPath = System.IO.Path.Combine("D:\\", sPath);
                }
                else if (Directory.Exists("E:\\"))
                {
                    sPath = System.IO.Path.Combine("E:\\", sPath);
                }
                else
                {
                    sPath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), sPath);
                }
            }
            catch (Exception)
            {
                return sPath = string.Empty;
            }
            return sPath;
        }

        /// <summary>
        /// 创建文件并写入配置文件
        /// </summary>
        private void CreateXml(string path)
        {
            try
            {
                // Replaces the file at m_XmlPath with a new document holding one File element
                // whose path attribute is the given path. Earlier entries are not kept, and errors
                // are logged only.
                XmlDocument xx = new XmlDocument();
                xx.AppendChild(xx.CreateXmlDeclaration("1.0", "UTF-8", null));
                XmlElement rt = xx.CreateElement("Root");
                xx.AppendChild(rt);
                XmlElement fl = xx.CreateElement("File");
                fl.SetAttribute("path", path);
                rt.AppendChild(fl);
                xx.Save(m_XmlPath);
            }
            catch (Exception ex)
            {
                LogAPI.Debug("在初始化 目录切换 命令时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("在初始化 目录切换 命令时异常信息结束");
            }
        }

        /// <summary>
        /// 递归遍历文件夹
        /// </summary>
        /// <param name="srcPath">源文件夹路径</param>
        /// <param name="destPath">目标文件夹路径</param>
        private void CopyDirectory(string srcPath, string destPath)
        {
            try
            {
                // Copies the contents of srcPath into destPath, not the folder itself, creating
                // subfolders as needed and overwriting files. destPath must already exist, and any
                // exception is rethrown.
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //获取目录下（不包含子目录）的文件和子目录

                foreach (FileSystemInfo fileInfo in fileinfo)
                {
                    if (fileInfo is DirectoryInfo)     //判断是否文件夹
                    {
                        if (!Directory.Exists(destPath + "\\" + fileInfo.Name))
                        {
                            Directory.CreateDirectory(destPath + "\\" + fileInfo.Name);  //目标目录下不存在此文件夹即创建子文件夹
                        }
                        CopyDirectory(fileInfo.FullName, destPath + "\\" + fileInfo.Name);   //递归调用复制子文件夹
                    }
                    else
                    {
                        File.Copy(fileInfo.FullName, destPath + "\\" + fileInfo.Name, true); //不是文件夹即复制文件，true表示可以覆盖同名文件
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 初始化地图工具
        /// </summary>
        /// <param name="pageDatas"></param>
        public void InitMapTools(IEnumerable<MenuPageEntity> pageDatas)
        {
            try
            {
                // Builds one top-docked bar per menu group, in the page and group order of the
                // data. The bars are built between BeginUpdate and EndUpdate, so the manager lays
                // out once, and the finally block keeps EndUpdate paired even when an item fails.
                if (barManager1 == null) return;
                this.barManager1.BeginUpdate();
                // The command manager is fetched before any items are built, because CreateItem
                // only registers commands and fills Tag when the manager is present.
                if (_CmdManager == null)
                {
                    _CmdManager = BundleRuntime.Instance.GetFirstOrDefaultService<ICommandManager>();
                }

                foreach (var menuPageEntity in pageDatas)
                {
                    var group = menuPageEntity.Childs;
                    if (group == null) continue;
                    foreach (MenuGroupEntity groupEntity in group)
                    {

                        // The bar is added even if the group has no items, so a group with a null
                        // child list still shows as an empty bar.
                        Bar bar = new Bar();
                        bar.OptionsBar.AllowQuickCustomization = false;

                        bar.BarName = groupEntity.Name;
                        bar.DockStyle = BarDockStyle.Top;
                        this.barManager1.Bars.Add(bar);
                        var items = groupEntity.Childs;
                        if (items == null) continue;
                        foreach (MenuItemEntity itemEntity in items)
                        {
                            // Items are created with Hook, the map control's underlying object,
                            // which the command manager passes on when it creates commands.
                            DevExpress.XtraBars.BarItem item = CreateItem(itemEntity, Hook);
                            bar.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(item));
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("加载主菜单异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("异常信息结束");
            }
            finally
            {
                this.barManager1.EndUpdate();
            }
        }

        /// <summary>
        /// 刷新图标状态    //当图层结构发生改变时！！！
        /// </summary>
        /// <param name="currentTool"></param>
        public void RefreshToolState(object currentTool)
        {
            try
            {
                // Brings every command item in line with its command's Enabled and Checked state.
                // Items without an ICommand tag are left alone.
                if (barManager1 == null) return;
                foreach (DevExpress.XtraBars.Bar bar in barManager1.Bars)
                {
                    foreach (DevExpress.XtraBars.LinkPersistInfo info in bar.LinksPersistInfo)
                    {
                        DevExpress.XtraBars.BarItem item = info.Item;
                        if (item.Tag is ICommand)
                        {
                            item.Enabled = (item.Tag as ICommand).Enabled;
                            if (item is BarCheckItem)
                            {
                                (item as BarCheckItem).Checked = (item.Tag as ICommand).Checked;
                                // The tool just made current is forced to show as checked, even if
                                // its command reports false at this moment.
                                if (currentTool == item.Tag)
                                {
                                    (item as BarCheckItem).Checked = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("刷新工具条状态时发生异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("异常信息结束");
            }
        }
        #endregion

        #region 打开工程（*.KBG）~temp.mxd
        /// <summary>
        /// 打开工程文件
        /// </summary>
        /// <param name="pPrjFile"></param>
        public void LoadProject(string pPrjFile)
        {
            try
            {
                // The order matters. CloseProject resets the map to the empty template and clears
                // projectInfo before the new project is read. A null result from OpenProject shows
                // an error and stops, and no ProjectOpened event is raised.
                CloseProject();
                //打开工程文件 获取工程
                projectInfo = ProjectInfo.OpenProject(pPrjFile);
                if (projectInfo == null)
                {
                    MessageHelper.ShowError("加载工程失败！");
                    return;
                }

                axMapControl.CurrentTool = null;
                // The project carries its map document as base64 text. With no such text, the
                // template map from CloseProject stays, but the recent-project record and the
                // ProjectOpened event below still run.
                if (projectInfo != null && !string.IsNullOrWhiteSpace(projectInfo.TempData))
                {

                    //以二进制形式读取字符串（~temp.mxd）获取地图数据
                    byte[] buffer = Convert.FromBase64String(projectInfo.TempData);
                    //写出地图文档
                    if (!File.Exists(string.Concat(projectInfo.ProjDir, "\\~temp.mxd")))
                    {
                        // The document is written only when it is missing from the project folder.
                        // An existing file is kept and opened as it is, even if the stored data
                        // differs.
                        Stream outputStream = new FileStream(string.Concat(projectInfo.ProjDir, "\\~temp.mxd"), FileMode.Create, FileAccess.Write, FileShare.None);
                        outputStream.Write(buffer, 0, buffer.Length);
                        outputStream.Close();
                    }
                    //隐藏地图文档
                    File.SetAttributes(string.Concat(projectInfo.ProjDir, "\\~temp.mxd"), FileAttributes.Hidden | FileAttributes.Temporary);

                    // The map is opened only when the project file itself exists under ProjDir
                    // with the parsed name and suffix. The document must also be recognised as a
                    // map document and not be password-protected.
                    string filePath = string.Concat(projectInfo.ProjDir, "\\", projectInfo.ProjName, projectInfo.ProjSuffix);
                    if (File.Exists(filePath))
                    {
                        var pMapDoc = new MapDocumentClass();//地图文档
                        if (pMapDoc.get_IsPresent(string.Concat(projectInfo.ProjDir, "\\~temp.mxd")) && !pMapDoc.get_IsPasswordProtected(string.Concat(projectInfo.ProjDir, "\\~temp.mxd")))
                        {//判断是否是地图文档
                            pMapDoc.Open(string.Concat(projectInfo.ProjDir, "\\~temp.mxd"), "");//打开mxd文件
                            try
                            {
                                IMap pMap = pMapDoc.get_Map(0);//获取mxd中的地图图层
                                // An empty document returns from inside the try, so the finally
                                // block below still closes it. The recent-project record and the
                                // ProjectOpened event are then skipped.
                                if (pMap == null) return;
                                pMap.Name = projectInfo.ProjName;

                                #region 新建工程顺便打开相关影像
                                KOTilesLayer KLayer = null;
                                if (projectInfo.ImgPath != null)
                                {
                                    // Images listed in the project are added only when the map has
                                    // a group layer with this description, as found by
                                    // GetGroupLayer. Blank or missing paths are skipped.
                                    IGroupLayer Imglayer = GetGroupLayer(pMap, "SGYX");
                                    if (Imglayer != null)
                                    {
                                        foreach (string strImgPath in projectInfo.ImgPath)
                                        {
                                            if (string.IsNullOrWhiteSpace(strImgPath))
                                            {
                                                continue;
                                            }
                                            if (!File.Exists(strImgPath))
                                            {
                                                continue;
                                            }
                                            string imgName = Path.GetFileName(strImgPath);
                                            // Tile files become tile layers named after the file
                                            // without the extension. Any other path is opened as a
                                            // raster dataset from its folder, and its layer keeps
                                            // the full file name.
                                            if (strImgPath.EndsWith(".kotiles"))
                                            {
                                                KLayer = KOTilesLayer.CreateInstance(strImgPath);
                                                if (KLayer != null)
                                                {
                                                    KLayer.Name = imgName.Replace(".kotiles", "");
                                                    Imglayer.Add(KLayer);
                                                }
                                            }
                                            else
                                            {
                                                string fullName = Path.GetDirectoryName(strImgPath);
                                                string rasterName = Path.GetFileName(strImgPath);
                                                IWorkspaceFactory wsFactory = new RasterWorkspaceFactory();
                                                IWorkspace pWorkspace = wsFactory.OpenFromFile(fullName, 0);
                                                IRasterWorkspace pRWorkspace = pWorkspace as IRasterWorkspace;
                                                IRasterDataset pRasterDataset = pRWorkspace.OpenRasterDataset(rasterName);
                                                IRaster pRaster = pRasterDataset.CreateDefaultRaster();
                                                IRasterLayer pRasterLayer = new RasterLayerClass();
                                                pRasterLayer.CreateFromRaster(pRaster);
                                                ILayer player = pRasterLayer as ILayer;
                                                player.Name = imgName;
                                                Imglayer.Add(player);
                                            }
                                        }
                                    }
                                }
                                #endregion
                                // The spatial reference rule is the same as in LoadMap. The image
                                // layers were already added, so they are drawn in the chosen
                                // reference.
                                ISpatialReference sr = GeoDBAPI.GetGeoDatasetSpatialReference(GetDefaultWorkspace(pMap));
                                if (pMap.SpatialReference != sr && sr != null)
                                {
                                    pMap.SpatialReference = sr;
                                }

                                IActiveView pView = pMap as IActiveView;
                                pMapDoc.SetActiveView(pView);
                                CtlsSynchronizer.ReplaceMap(pMap);
                                axMapControl.DocumentFilename = string.Concat(projectInfo.ProjDir, "\\~temp.mxd");
                                // The saved extent is restored only when all four coordinates are
                                // above zero. An extent saved as zeros, or one with negative
                                // coordinates, leaves the document's own extent.
                                if (projectInfo.MapExtent != null && projectInfo.MapExtent.XMax > 0 && projectInfo.MapExtent.YMax > 0 && projectInfo.MapExtent.XMin > 0 && projectInfo.MapExtent.YMin > 0)
                                {
                                    IEnvelope pEnvelope = axMapControl.ActiveView.Extent;
                                    pEnvelope.XMax = projectInfo.MapExtent.XMax;
                                    pEnvelope.YMax = projectInfo.MapExtent.YMax;
                                    pEnvelope.XMin = projectInfo.MapExtent.XMin;
                                    pEnvelope.YMin = projectInfo.MapExtent.YMin;
                                    axMapControl.ActiveView.Extent = pEnvelope;
                                }
                            }
                            finally
                            {
                                pMapDoc.Close();//关闭文档
                            }
                        }
                    }
                }

                #region 加载工程之后需要执行的操作

                #region 加载最近打开的工程
                // Records the project in the recent-projects file, creating that file with an
                // empty root element first if needed. A new path gets a project element. A known
                // path only has its open time updated.
                SysConfigsOprator sysConfigsOperator = new SysConfigsOprator();
                string sysConfigPath = SysAppPath.GetRecentOpenProjectRecordConfigPath();
                XmlDocument xml = new XmlDocument();
                if (!File.Exists(sysConfigPath))
                {
                    XmlDeclaration dec = xml.CreateXmlDeclaration("1.0", "utf-8", null);
                    xml.AppendChild(dec);
                    XmlElement root = xml.CreateElement("projectmessage");

                    xml.AppendChild(root);
                    xml.Save(sysConfigPath);
                }
                if (!sysConfigsOperator.JudgeRecentOpenProjectRecordXmlMsgIsExist(sysConfigPath, pPrjFile))//判断配置文件中是否存在该工程文件
                {
                    xml.Load(sysConfigPath);
                    XmlElement root = xml.DocumentElement;
                    XmlElement childElem = xml.CreateElement("project");
                    childElem.SetAttribute("ProjectPath", pPrjFile);
                    root.AppendChild(childElem);
                    //打开时间
                    childElem.SetAttribute("LastOpenTime", DateTime.Now.Year.ToString()
                                                                + "-" + DateTime.Now.Month.ToString()
                                                                + "-" + DateTime.Now.Day.ToString()
                                                                + " " + DateTime.Now.Hour.ToString()
                                                                + ":" + DateTime.Now.Minute.ToString()
                                                                + ":" + DateTime.Now.Second.ToString());
                    // The element is appended three times, but an XML node has only one parent, so
                    // each repeat moves it to the end. The root still ends up with a single
                    // element.
                    root.AppendChild(childElem);
                    //项目的唯一ID
                    string ProjectUniqueID = Guid.NewGuid().ToString("N");
                    // The unique ID is the 32-hex-digit GUID followed by the unpadded hour, minute
                    // and second. The time 9:05:07 adds "957". The open time is unpadded in the
                    // same way and is written as 9:5:7.
                    ProjectUniqueID += DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
                    childElem.SetAttribute("ProjectUniqueID", ProjectUniqueID);
                    root.AppendChild(childElem);
                    xml.Save(sysConfigPath);
                }
                else
                {
                    //跟新一下对应登录项目的打开时间
                    sysConfigsOperator.UpdateProjectFileOpenTime(sysConfigPath, pPrjFile);
                }

                #endregion
                // The event is raised only after the map is in place and the record is saved. Any
                // exception before this point shows an error and is logged, and the event is not
                // raised.
                ProjectOpened?.Invoke(this, new ProjectArgs(projectInfo));
                #endregion

            }
            catch (Exception ex)
            {
                MessageHelper.ShowError("加载工程异常：" + ex.Message);
                LogAPI.Debug("加载工程异常：" + ex);
            }
        }

        /// <summary>
        /// Finds a group layer by its description, ignoring case. It looks at top-level group
        /// layers and then at group layers directly inside each of them, two levels in all. The
        /// first match wins, and it returns null when nothing matches or the arguments are empty.
        /// </summary>
        private IGroupLayer GetGroupLayer(IMap map, string Description)
        {
            try
            {
                IGroupLayer imglayer = null;
                if (map != null && !string.IsNullOrEmpty(Description))
                {

                    for (int j = 0; j < map.LayerCount; j++)
                    {
                        if (map.get_Layer(j) is IGroupLayer)//判断当前图层是否为组合混层
                        {
                            ILayerGeneralProperties geoLayer = map.get_Layer(j) as ILayerGeneralProperties;
                            if (geoLayer != null && geoLayer.LayerDescription.ToUpper().Equals(Description.ToUpper()))
                            {
                                imglayer = map.get_Layer(j) as IGroupLayer;
                                return imglayer;
                            }

                            //遍历组合图层 判断是否属于影像分组
                            ICompositeLayer comLayer = map.get_Layer(j) as ICompositeLayer;
                            for (int i = 0; i < comLayer.Count; i++)
                            {
                                if (comLayer.get_Layer(i) is IGroupLayer)
                                {
                                    ILayerGeneralProperties genItem = comLayer.get_Layer(i) as ILayerGeneralProperties;
                                    if (genItem != null && genItem.LayerDescription.ToUpper().Equals(Description.ToUpper()))
                                    {
                                        imglayer = comLayer.get_Layer(i) as IGroupLayer;
                                        return imglayer;
                                    }
                                }
                            }
                        }
                    }


                }
                return imglayer;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 打开工程（*.mxd）
        /// <summary>
        /// 打开工程文件（*.mxd）
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadProjectByMxd(string filePath)
        {
            try
            {
                // Loads a plain map document the same way LoadMap does. It also copies the name,
                // suffix and folder into the shared current ProjectInfo of the maps manager, so
                // that object must exist. A missing or empty path returns without any change.
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return;
                }

                axMapControl.CurrentTool = null;

                this.projectInfo = new ProjectInfo();
                projectInfo.ProjName = Path.GetFileNameWithoutExtension(filePath);
                projectInfo.ProjSuffix = Path.GetExtension(filePath);
                projectInfo.ProjDir = Path.GetDirectoryName(filePath);

                (MapsManager.Instance.CurrProjectInfo as ProjectInfo).ProjName = Path.GetFileNameWithoutExtension(filePath);
                (MapsManager.Instance.CurrProjectInfo as ProjectInfo).ProjSuffix = Path.GetExtension(filePath);
                (MapsManager.Instance.CurrProjectInfo as ProjectInfo).ProjDir = Path.GetDirectoryName(filePath);

                IMapDocument mapDoc = new MapDocumentClass();//地图文档
                mapDoc.Open(filePath, "");//打开mxd文件
                IMap map = mapDoc.get_Map(0);//获取mxd中的地图图层
                if (map == null) return;
                map.Name = projectInfo.ProjName;
                ISpatialReference sr = GeoDBAPI.GetGeoDatasetSpatialReference(GetDefaultWorkspace(map));
                if (map.SpatialReference != sr && sr != null)
                {
                    map.SpatialReference = sr;
                }

                IActiveView view = map as IActiveView;
                mapDoc.SetActiveView(view);
                CtlsSynchronizer.ReplaceMap(map);
                axMapControl.DocumentFilename = filePath;
                mapDoc.Close();

                // Ends by raising ProjectClosed, not ProjectOpened. Subscribers handle a plain
                // document load as a close of the current project.
                ProjectClosed?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        public void SetFolderPath(string folderPath)
        {
            // Stores the folder path for GetFolderPath. LoadProject() sets it through the maps
            // manager's map service after a project is loaded.
            m_FolderPath = folderPath;
        }

        public string GetFolderPath()
        {
            return m_FolderPath;
        }

        /// <summary>
        /// Empties a directory but keeps the directory itself. Files are deleted first, then
        /// subfolders with their contents. A missing directory still gives true, and any failure is
        /// logged and gives false, with some content possibly already removed.
        /// </summary>
        public bool DeleteTheDir(string strPath)
        {
            try
            {
                strPath = strPath.Trim();
                if (Directory.Exists(strPath))
                {
                    string[] files = Directory.GetDirectories(strPath);
                    string[] fileNames = Directory.GetFiles(strPath);
                    int directoryCount = files.Count();
                    int fileCount = fileNames.Count();
                    //删除目录下的所有文件
                    foreach (string fileName in fileNames)
                    {
                        File.Delete(fileName);
                    }
                    //删除目录
                    foreach (string file in files)
                    {
                        Directory.Delete(file, true);
                    }
                }
                return true;
            }
            catch (Exception err)
            {
                LogAPI.Debug("清空文件目录(" + strPath + ") 时失败" + "，异常原因: " + (err == null ? null : err.ToString()) + " ; ");
                return false;
            }
        }

        /// <summary>
        /// 关闭工程
        /// </summary>
        public void CloseProject()
        {
            // Resets the view to an empty map from the template document under the application
            // path, and clears projectInfo. The page layout, when the synchronizer has one, takes
            // the template's layout before the map is swapped. The finally block closes the
            // document on every path.
            IMapDocument mapDoc = new MapDocumentClass();
            try
            {
                projectInfo = null;
                string filePath = Path.Combine(SysAppPath.GetCurrentAppPath(), "工作空间\\模板\\初始化系统工程\\temp.mxd");
                mapDoc.Open(filePath, "");
                IMap map = mapDoc.get_Map(0);
                if (map == null) return;
                map.Name = "地图文档";
                IActiveView view = map as IActiveView;
                mapDoc.SetActiveView(view);
                if (CtlsSynchronizer.PageLayoutControl != null)
                    CtlsSynchronizer.PageLayoutControl.PageLayout = mapDoc.PageLayout;
                // Layers are cleared before the map is handed over, so the view shows an empty map
                // that keeps the template's settings.
                map.ClearLayers();
                CtlsSynchronizer.ReplaceMap(map);

                axMapControl.CurrentTool = null;
                ProjectClosed?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                mapDoc.Close();
            }
        }
        /// <summary>
        /// Flashes a geometry with a symbol picked by its type: a marker for points, a line for
        /// polylines and a filled polygon for polygons. Other geometry types are not flashed.
        /// Errors are logged and shown.
        /// </summary>
        public void FlashShape(IMapControlDefault mapControl, IGeometry geo, int nflashes = 3, int flashInterval = 300)
        {
            try
            {
                IRgbColor color = new RgbColorClass();
                color.Red = 0;
                color.Green = 105;
                color.Blue = 0;

                ILineSymbol outline = new SimpleLineSymbolClass();
                outline.Color = Converter.ToRGBColor(Color.Black);
                outline.Width = 5;

                ISimpleFillSymbol polySymbol = new SimpleFillSymbolClass();
                polySymbol.Color = color;
                polySymbol.Outline = outline;

                ISimpleLineSymbol lineSymbol = new SimpleLineSymbolClass();
                lineSymbol.Color = color;
                lineSymbol.Width = 8;

                ISimpleMarkerSymbol markerSymbol = new SimpleMarkerSymbolClass();
                markerSymbol.Color = color;
                markerSymbol.Size = 14;
                markerSymbol.Outline = true;
                markerSymbol.OutlineSize = 2;
                markerSymbol.OutlineColor = Converter.ToRGBColor(Color.Black);

                if (geo.GeometryType == esriGeometryType.esriGeometryPoint)
                    mapControl.FlashShape(geo, nflashes, flashInterval, markerSymbol);
                else if (geo.GeometryType == esriGeometryType.esriGeometryPolyline)
                    mapControl.FlashShape(geo, nflashes, flashInterval, lineSymbol);
                else if (geo.GeometryType == esriGeometryType.esriGeometryPolygon)
                    mapControl.FlashShape(geo, nflashes, flashInterval, polySymbol);
            }
            catch (Exception ex)
            {
                LogAPI.Debug("执行 FlashShape 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("执行 FlashShape 时异常信息结束");
                KGIS.Framework.Utils.Helper.MessageHelper.ShowError("操作异常！异常信息：" + ex.Message);
            }
        }

        /// <summary>
        /// Matches feature layers by the class short name, ignoring case. Layers without a class,
        /// dataset or workspace are skipped. There is no break, so the last match in enumeration
        /// order is returned, or null if none matches.
        /// </summary>
        public IFeatureLayer GetFeatureLayerByName(string pName)
        {
            IFeatureLayer pFeatLayer = null;
            try
            {
                IEnumLayer pEnumLayer = axMapControl.Map.get_Layers(null, true);
                ILayer pLayer = null;
                while ((pLayer = pEnumLayer.Next()) != null)
                {
                    if (!(pLayer is IFeatureLayer))
                        continue;
                    IFeatureLayer pFLayer = pLayer as IFeatureLayer;
                    if (pFLayer.FeatureClass == null || !(pFLayer is IDataset))
                        continue;
                    if ((pFLayer as IDataset).Workspace == null)
                        continue;
                    if (pFLayer is IDataset && GetClassShortName(pFLayer as IDataset).ToUpper() == pName.ToUpper())
                        pFeatLayer = pFLayer;
                }
                return pFeatLayer;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Stops at the first feature layer whose upper-cased display name equals layerName. The
        /// argument is compared as given, so callers pass it in upper case, as SelectFeature does.
        /// </summary>
        public IFeatureLayer GetFeatureLayerByLayerName(string layerName)
        {
            IFeatureLayer pFeatLayer = null;
            try
            {
                IEnumLayer pEnumLayer = axMapControl.Map.get_Layers(null, true);
                ILayer pLayer = null;
                while ((pLayer = pEnumLayer.Next()) != null)
                {
                    if (!(pLayer is IFeatureLayer))
                        continue;
                    IFeatureLayer pFLayer = pLayer as IFeatureLayer;
                    if (pFLayer.Name.ToUpper().Equals(layerName))
                    {
                        pFeatLayer = pFLayer;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return pFeatLayer;
        }
        /// <summary>
        /// Raster version of the name lookup. It stops at the first raster layer whose upper-cased
        /// name equals the argument as given.
        /// </summary>
        public IRasterLayer GetRasterLayerByLayerName(string layerName)
        {
            IRasterLayer pRasterLayer = null;
            try
            {
                IEnumLayer pEnumLayer = axMapControl.Map.get_Layers(null, true);
                ILayer pLayer = null;
                while ((pLayer = pEnumLayer.Next()) != null)
                {
                    if (!(pLayer is IRasterLayer))
                        continue;
                    IRasterLayer pRLayer = pLayer as IRasterLayer;
                    if (pRLayer.Name.ToUpper().Equals(layerName))
                    {
                        pRasterLayer = pRLayer;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return pRasterLayer;
        }

        /// <summary>
        /// Searches only the direct children of group layers whose name equals groupName exactly,
        /// including case. The break leaves only the inner loop, so a later group with the same
        /// name and a matching raster replaces an earlier result.
        /// </summary>
        public IRasterLayer GetRasterLayerByLayerName(string groupName, string layerName)
        {
            IRasterLayer pRasterLayer = null;
            try
            {
                IEnumLayer pEnumLayer = axMapControl.Map.get_Layers(null, true);
                ILayer pLayer = null;
                while ((pLayer = pEnumLayer.Next()) != null)
                {
                    if (pLayer is IGroupLayer)
                    {
                        IGroupLayer pGLayer = pLayer as IGroupLayer;
                        if (pGLayer.Name.Equals(groupName))
                        {
                            ICompositeLayer pCLayer = pLayer as ICompositeLayer;
                            for (int i = 0; i < pCLayer.Count; i++)
                            {
                                ILayer item = pCLayer.get_Layer(i);
                                if (!(item is IRasterLayer))
                                    continue;
                                IRasterLayer pRLayer = item as IRasterLayer;
                                if (pRLayer.Name.ToUpper().Equals(layerName))
                                {
                                    pRasterLayer = pRLayer;
                                    break;
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return pRasterLayer;
        }

        /// <summary>
        /// Same short-name match as GetFeatureLayerByName, but it returns the layer's feature
        /// class. The last match wins.
        /// </summary>
        public IFeatureClass GetFeatureClassByName(string pName)
        {
            IFeatureClass pFeatClass = null;
            try
            {
                IEnumLayer pEnumLayer = axMapControl.Map.get_Layers(null, true);
                ILayer pLayer = null;
                while ((pLayer = pEnumLayer.Next()) != null)
                {
                    if (!(pLayer is IFeatureLayer))
                        continue;
                    IFeatureLayer pFLayer = pLayer as IFeatureLayer;
                    if (pFLayer.FeatureClass == null || !(pFLayer is IDataset))
                        continue;
                    if ((pFLayer as IDataset).Workspace == null)
                        continue;
                    if (pFLayer is IDataset && GetClassShortName(pFLayer as IDataset).ToUpper() == pName.ToUpper())
                        pFeatClass = pFLayer.FeatureClass;
                }
                return pFeatClass;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Clears every selection, then selects the listed features. OIDs is a comma-separated
        /// list, with empty entries dropped. The layer is found by class short name first, then by
        /// layer name, compared in upper case. A non-numeric id throws, is logged and is rethrown.
        /// </summary>
        public void SelectFeature(string layerName, string OIDs, bool IsMoveToCenter = true)
        {
            List<IFeature> pFeatures = null;
            try
            {
                IMapControlDefault pMpCtrl = this.Hook as IMapControlDefault;

                string[] oidList = OIDs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // A class short-name match is tried first. If it fails, the display name is tried
                // in upper case.
                ILayer pFLayer = this.GetFeatureLayerByName(layerName) != null ? this.GetFeatureLayerByName(layerName) : this.GetFeatureLayerByLayerName(layerName.ToUpper());

                if (!(pFLayer is IFeatureLayer))
                    return;

                pFeatures = new List<IFeature>();
                ClearFeatureSelection(pMpCtrl, "");

                foreach (string oidStr in oidList)
                {
                    IFeature fea = null;
                    try
                    {
                        // Convert.ToInt32 throws FormatException on text that is not a number.
                        // That exception reaches the outer catch, which means no later ids are
                        // processed.
                        fea = (pFLayer as IFeatureLayer).FeatureClass.GetFeature(Convert.ToInt32(oidStr));
                    }
                    catch (COMException)
                    {
                        // An id with no feature leaves fea null.
                    }
                    // Features with empty shapes are neither selected nor used for zooming, so
                    // MoveToCenter gets only geometries with real extents.
                    if (fea != null && !fea.Shape.IsEmpty)
                    {
                        pFeatures.Add(fea);
                        (this.Hook as IMapControlDefault).Map.SelectFeature(pFLayer, fea);
                    }
                }
                if (IsMoveToCenter)
                {
                    this.MoveToCenter(pFeatures);
                }

                // The selection phase is redrawn over the current extent after any zoom, so it
                // covers the new view.
                pMpCtrl.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, pFeatures, pMpCtrl.ActiveView.Extent);
            }

            catch (Exception ex)
            {

                LogAPI.Debug(ex);
                throw ex;
            }
            finally
            {
                if (pFeatures != null)
                {
                    pFeatures.Clear();
                }
            }
        }

        /// <summary>
        /// Zooms to a geometry with padding. A geometry with no width or height is padded 400 units
        /// in X and 250 in Y. A point at (1000, 2000) gives X 600 to 1400 and Y 1750 to 2250.
        /// Otherwise half the width and height is added on each side, which triples both
        /// dimensions.
        /// </summary>
        public void Zoom(IGeometry geo)
        {
            try
            {
                IMap pMap = (this.Hook as IMapControlDefault).Map;
                IActiveView pView = pMap as IActiveView;
                IEnvelope pEnv = geo.Envelope;
                if (geo.Envelope.Width <= 0 || geo.Envelope.Height <= 0)
                {
                    pEnv.XMax = geo.Envelope.XMax + 400;
                    pEnv.XMin = geo.Envelope.XMin - 400;
                    pEnv.YMax = geo.Envelope.YMax + 250;
                    pEnv.YMin = geo.Envelope.YMin - 250;
                }
                else
                {
                    pEnv.XMax = geo.Envelope.XMax + geo.Envelope.Width / 2;
                    pEnv.YMax = geo.Envelope.YMax + geo.Envelope.Height / 2;
                    pEnv.XMin = geo.Envelope.XMin - geo.Envelope.Width / 2;
                    pEnv.YMin = geo.Envelope.YMin - geo.Envelope.Height / 2;
                }
                pView.Extent = pEnv;
                // A map scale below 2 is raised to 2, so tiny geometries do not zoom the view past
                // 1:2.
                if (pView.FocusMap.MapScale < 2) pView.FocusMap.MapScale = 2;

                pView.PartialRefresh(esriViewDrawPhase.esriViewBackground, null, pView.Extent);
            }
            catch (Exception ex)
            {
                LogAPI.Debug("执行Zoom方法时异常:" + ex);
            }
        }
        /// <summary>
        /// With a layer name, only that layer's selection is cleared, and the layer is found by
        /// class short name. With no name, every selection in the map is cleared through the
        /// standard clear-selection command.
        /// </summary>
        public void ClearFeatureSelection(IMapControlDefault mapControl, string layerName = "")
        {
            try
            {
                if (!string.IsNullOrEmpty(layerName))
                {
                    ILayer pFLayer = this.GetFeatureLayerByName(layerName);
                    if (!(pFLayer is IFeatureLayer))
                        return;
                    IFeatureSelection pFSelection = pFLayer as IFeatureSelection;

                    // The selection phase is redrawn before and after clearing. The first call
                    // marks the old selection area for redraw, and the second redraws it once the
                    // selection is empty.
                    mapControl.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, pFSelection, null);
                    pFSelection.Clear();
                    mapControl.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, pFSelection, null);
                }
                else
                {
                    ISelection selection = mapControl.Map.FeatureSelection;

                    mapControl.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, selection, null);
                    ControlsClearSelectionCommand cmd = new ControlsClearSelectionCommandClass();
                    cmd.OnCreate(mapControl);
                    cmd.OnClick();

                    mapControl.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, null);
                }

            }
            catch (Exception ex)
            {
                KGIS.Framework.Utils.Helper.MessageHelper.ShowError("操作异常！异常信息：" + ex.Message);
                LogAPI.Debug(ex);
            }
        }
        public ProjectInfo GetProjectInfo()
        {
            return projectInfo;
        }

        public void SetCustomProperty(object pProperty)
        {
            if (axMapControl != null)
                axMapControl.CustomProperty = pProperty;
        }

        /// <summary>
        /// Builds a layer's data path as the workspace path plus the class browse name, with the
        /// feature dataset's name in between when the class sits in one. C:\d\a.gdb, DS and Roads
        /// give C:\d\a.gdb\DS\Roads. Anything that is not a feature layer with a workspace gives an
        /// empty string.
        /// </summary>
        public string GetLayerPathByLayer(ILayer pLayer)
        {
            if (pLayer is IFeatureLayer)
            {
                IFeatureLayer pFLayer = pLayer as IFeatureLayer;
                if (pFLayer.FeatureClass == null || !(pFLayer is IDataset))
                    return "";
                if ((pFLayer as IDataset).Workspace == null)
                    return "";
                FeatureClass pFClass = pFLayer.FeatureClass as FeatureClass;
                if (pFLayer.FeatureClass.FeatureDataset != null)
                {//数据集
                    return System.IO.Path.Combine(((IDataset)pFClass).Workspace.PathName, pFLayer.FeatureClass.FeatureDataset.BrowseName, ((IDataset)pFClass).BrowseName);
                }
                else
                {//要素类
                    return System.IO.Path.Combine(((IDataset)pFClass).Workspace.PathName, ((IDataset)pFClass).BrowseName);
                }
            }
            else
                return "";
        }

        /// <summary>
        /// 返回传入的T类型(非要素图层)的遍历结果
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetAllLayerInMap<T>()
        {
            try
            {
                var allLayers = new List<T>();
                for (int i = 0; i < axMapControl.Map.LayerCount; i++)
                {
                    ILayer layer = axMapControl.Map.get_Layer(i);
                    // Top-level composite layers, annotation layers included, are always expanded.
                    // Nested annotation layers are treated as leaves by GetAllLayerInGroupLayer.
                    if (layer is ICompositeLayer)
                    {
                        List<T> list = GetAllLayerInGroupLayer<T>(layer as ICompositeLayer);
                        allLayers.AddRange(list);
                    }
                    else
                    {
                        if (layer is T)
                        {
                            allLayers.Add((T)layer);
                        }
                    }
                }
                return allLayers;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public AxMapControl getAxMapControl()
        {
            return this.axMapControl;
        }

        /// <summary>
        /// Collects visible layers, and skips hidden groups with all their contents. Unlike
        /// GetAllVisibleLayerInMap, there is no scale-range check.
        /// </summary>
        public List<T> GetAllDisplayLayerInMap<T>()
        {
            var lyrList = new List<T>();
            for (int i = 0; i < this.axMapControl.Map.LayerCount; i++)
            {
                ILayer pLayer = this.axMapControl.Map.get_Layer(i);
                if (pLayer is ICompositeLayer)
                {
                    if (!pLayer.Visible)
                    {
                        continue;
                    }
                    else
                    {
                        lyrList.AddRange(this.GetAllDisplayLayerInGroupLayer<T>(pLayer as ICompositeLayer));
                    }
                }
                else
                {
                    if (pLayer is T)
                    {
                        if (pLayer.Visible)
                        {
                            lyrList.Add((T)pLayer);
                        }
                    }
                }
            }
            return lyrList;
        }

        /// <summary>
        /// Collects only visible feature layers and recurses only into visible group layers. Each
        /// feature layer is cast to T, so T must be a type that feature layers implement. Errors
        /// are logged and give an empty list.
        /// </summary>
        public List<T> GetAllDisplayLayerInGroupLayer<T>(ICompositeLayer pCompLayer)
        {
            try
            {
                var lyrList = new List<T>();
                IFeatureLayer pFLayer = null;
                for (int i = 0; i < pCompLayer.Count; i++)
                {
                    if (pCompLayer.get_Layer(i) is IFeatureLayer)
                    {
                        pFLayer = pCompLayer.get_Layer(i) as IFeatureLayer;
                        if (pFLayer.Visible)
                        {
                            lyrList.Add((T)pFLayer);
                        }
                    }
                    else if (pCompLayer.get_Layer(i) is IGroupLayer)
                    {
                        if (!pCompLayer.get_Layer(i).Visible)
                        {
                            continue;
                        }
                        lyrList.AddRange(GetAllDisplayLayerInGroupLayer<T>(pCompLayer.get_Layer(i) as ICompositeLayer));
                    }
                }
                return lyrList;
            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex);
                return new List<T>();
            }
        }
        /// <summary>
        /// Returns the feature layer at a zero-based position among visible feature layers,
        /// counting depth-first through visible groups. num starts at -1 and goes up once per
        /// visible layer. For A visible, B hidden, and group G holding visible C, index 1 returns
        /// C. If nothing matches, the result is null.
        /// </summary>
        public IFeatureLayer GetMapDisLayer(IMap pMap, int index)
        {
            IFeatureLayer pFLayer = null;
            int num = -1;
            try
            {
                for (int i = 0; i < pMap.LayerCount; i++)
                {
                    if (pMap.get_Layer(i) is IFeatureLayer)
                    {
                        pFLayer = (IFeatureLayer)pMap.get_Layer(i);
                        if (pFLayer.Visible)
                        {
                            num += 1;
                        }
                        if (num == index)
                        {
                            return pFLayer;
                        }
                    }
                    else if (pMap.get_Layer(i) is IGroupLayer)
                    {
                        if (!pMap.get_Layer(i).Visible)
                        {
                            continue;
                        }
                        var pCompLayer = pMap.get_Layer(i) as ICompositeLayer;
                        pFLayer = null;
                        GetMapDisLayer(pCompLayer, index, ref pFLayer, ref num);
                        if (pFLayer != null)
                        {
                            return pFLayer;
                        }
                    }
                }
                return null;
            }
            catch(Exception ex)
            {
                LogAPI.Debug(ex);
                return pFLayer;
            }
        }

        /// <summary>
        /// Continues the count from GetMapDisLayer through a group's children. Both the count and
        /// the result are passed by ref, so the caller sees how many visible layers were counted
        /// and whether a match was found.
        /// </summary>
        private void GetMapDisLayer(ICompositeLayer pCompLayer, int index, ref IFeatureLayer getLayer, ref int retIndex)
        {
            try
            {
                IFeatureLayer pFLayer = null;
                for (int i = 0; i < pCompLayer.Count; i++)
                {
                    if (pCompLayer.get_Layer(i) is IFeatureLayer)
                    {
                        pFLayer = (IFeatureLayer)pCompLayer.get_Layer(i);
                        if (pFLayer.Visible)
                        {
                            retIndex += 1;
                        }
                        if (retIndex == index)
                        {
                            getLayer = pFLayer;
                            return;
                        }
                    }
                    else if (pCompLayer.get_Layer(i) is IGroupLayer)
                    {
                        if (!pCompLayer.get_Layer(i).Visible)
                        {
                            continue;
                        }
                        GetMapDisLayer(pCompLayer.get_Layer(i) as ICompositeLayer, index, ref getLayer, ref retIndex);
                        if (getLayer != null)
                        {
                            return;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                LogAPI.Debug(ex);
            }
        }

        /// <summary>
        /// Gives a screen point for a corner of the map control. The index selects the corner: 2
        /// for top-right, 3 for bottom-right, 4 for bottom-left, and any other value for top-left.
        /// The origin is the parent panel's client origin, which matches the control's top-left
        /// because the control fills that panel.
        /// </summary>
        public Point GetMapInScreenLocation(int pIndex)
        {
            Point pPt = new Point();
            try
            {
                pPt = this.axMapControl.Parent.PointToScreen(new Point(0, 0));
                switch (pIndex)
                {
                    case 2:
                        pPt.X += this.axMapControl.Width;
                        break;
                    case 3:
                        pPt.X += this.axMapControl.Width;
                        pPt.Y += this.axMapControl.Height;
                        break;
                    case 4:
                        pPt.Y += this.axMapControl.Height;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("获取屏幕坐标时发生异常！异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("异常信息结束。");
            }

            return pPt;
        }
        /// <summary>
        /// 设置是否加载地图
        /// </summary>
        public void SetIsLoad(bool isLoad)
        {
            m_IsLoad = isLoad;
        }
        /// <summary>
        /// 判断是否加载地图
        /// </summary>
        public bool GetIsLoad()
        {
            return m_IsLoad;
        }
        #region 保存工程

        /// <summary>
        /// 保存工程
        /// </summary>
        public void SaveProject()
        {
            // Saves the project by writing the current map into its document file, reading the
            // whole file back as base64 into the shared current ProjectInfo, recording the view
            // extent and saving the project. It stops with a message while an edit session is
            // running or when the document is read-only.
            try
            {
                string sXMDFileFullName = this.axMapControl.DocumentFilename;

                // 文档名为空就返回
                if (string.IsNullOrWhiteSpace(sXMDFileFullName))
                {
                    return;
                }

                EngineEditor pEngineEd = new EngineEditorClass();
                if (pEngineEd.EditState == esriEngineEditState.esriEngineStateEditing)
                {
                    MessageHelper.ShowTips("当前工程正处于编辑状态，保存之前请先结束编辑!");
                    return;
                }
                if (axMapControl.CheckMxFile(sXMDFileFullName))
                {//判断mxd地图文档是否存在
                    ProjectInfo pProject = MapsManager.Instance.CurrProjectInfo as ProjectInfo;
                    if (pProject == null)
                    {
                        return;
                    }
                    IMapDocument pMapDoc = new MapDocumentClass();
                    pMapDoc.Open(sXMDFileFullName, string.Empty);
                    if (pMapDoc.get_IsReadOnly(sXMDFileFullName))
                    {
                        MessageHelper.ShowTips("地图文档只读！");
                        pMapDoc.Close();
                        return;
                    }
                    // The map control's map replaces the document's contents, so everything
                    // changed since loading is written back into the document file.
                    pMapDoc.ReplaceContents(axMapControl.Map as IMxdContents);
                    try
                    {
                        pMapDoc.Save(pMapDoc.UsesRelativePaths, false);
                        pMapDoc.Close();
                        string workPath = Path.GetDirectoryName(sXMDFileFullName);
                        FileInfo wFileInfo = new FileInfo(sXMDFileFullName);
                        // The file is read after the document has been saved and closed. It is
                        // opened without sharing, so the bytes cannot change while they are read.
                        FileStream fs = wFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.None);
                        byte[] myDataBuffer = new byte[fs.Length];
                        fs.Read(myDataBuffer, 0, myDataBuffer.Length);
                        fs.Close();
                        string sTemp = Convert.ToBase64String(myDataBuffer);
                        pProject.TempData = sTemp;
                        pProject.MapExtent = new MapExtent();
                        // The extent is copied only when the view has one. Otherwise the new
                        // MapExtent keeps its initial values.
                        if (!axMapControl.ActiveView.Extent.IsEmpty)
                        {
                            pProject.MapExtent.XMax = axMapControl.ActiveView.Extent.XMax;
                            pProject.MapExtent.YMax = axMapControl.ActiveView.Extent.YMax;
                            pProject.MapExtent.XMin = axMapControl.ActiveView.Extent.XMin;
                            pProject.MapExtent.YMin = axMapControl.ActiveView.Extent.YMin;
                        }
                        pProject.Save();
                    }
                    catch (Exception ex)
                    {
                        LogAPI.Debug("在保存工程时发生异常，异常信息如下：");
                        LogAPI.Debug(ex);
                        LogAPI.Debug(" 异常信息结束");
                        MessageHelper.ShowError("保存失败！" + ex.Message);
                    }
                }
            }
            catch (Exception)
            {
                LogAPI.Debug("保存工程时发生异常，异常信息如下：");
            }
        }
        #endregion
        /// <summary>
        /// Top-level counterpart of GetAllVisibleLayerInGroupLayer. Hidden groups are skipped.
        /// Visible non-group layers of type T must also fall inside their scale range at the
        /// current map scale.
        /// </summary>
        public List<T> GetAllVisibleLayerInMap<T>()
        {
            var lyrList = new List<T>();
            for (int i = 0; i < this.axMapControl.Map.LayerCount; i++)
            {
                ILayer pLayer = this.axMapControl.Map.get_Layer(i);
                if (pLayer is ICompositeLayer)
                {
                    if (!pLayer.Visible)
                        continue;
                    lyrList.AddRange(this.GetAllVisibleLayerInGroupLayer<T>(pLayer as ICompositeLayer));
                }
                else
                {
                    if (pLayer is T && pLayer.Visible)
                    {
                        if ((pLayer.MinimumScale == 0 || pLayer.MinimumScale > axMapControl.MapScale) &&
                                (pLayer.MaximumScale == 0 || pLayer.MaximumScale < axMapControl.MapScale))
                            //判断图层显示比例尺范围
                            lyrList.Add((T)pLayer);
                    }
                }
            }
            return lyrList;
        }

        #region 外部命令临时处理
        /// <summary>
        /// Only ITool objects are accepted. The tool becomes current and the toolbar check states
        /// are refreshed, so exactly that tool's item shows as checked.
        /// </summary>
        public void SetCurrentTool(object tool)
        {
            if (tool is ITool)
            {
                this.axMapControl.CurrentTool = tool as ITool;
                RefreshToolState(tool);
            }
        }
        #endregion

        #endregion

        object IMapService.GetProjectInfo()
        {
            return this.projectInfo;
        }

        /// <summary>
        /// The map control's underlying object. It is what commands receive in OnCreate, and it is
        /// what the helpers cast to IMapControlDefault.
        /// </summary>
        public object Hook
        {
            get { return this.axMapControl.Object; }
        }

        public object MapCtrl
        {
            get { return this.axMapControl; }
        }

        /// <summary>
        /// Created on first read around the map control, with no page layout control. A failure is
        /// logged and gives null, and the next read tries again.
        /// </summary>
        public ControlsSynchronizer CtlsSynchronizer
        {
            get
            {
                try
                {
                    if (_CtrlSynchronizer == null)
                        _CtrlSynchronizer = new ControlsSynchronizer(this.Hook as IMapControl3, null);
                }
                catch (Exception ex)
                {
                    LogAPI.Debug(ex);
                }
                return _CtrlSynchronizer;
            }
        }

        /// <summary>
        /// Returns the active child control of the form that contains the map control, not the map
        /// control itself.
        /// </summary>
        public System.Windows.Forms.Control MapCtrlContainer
        {
            get { return this.axMapControl.ContainingControl.ActiveControl; }
        }

        Point IMapService.PointToScreen(Point p)
        {
            return this.PointToScreen(p);
        }

        public string Header { get; set; }

        public bool IsOpened { get; set; }

        public bool AllowClose { get; set; }

        public bool IsFloat { get; set; }

        public bool IsActive { get; set; }

        public bool AllowFloat { get; set; }

        #region 组件设计器生成的代码
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer's component container, which holds the bar manager and the dock
            // manager, before the base control disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The map control fills the panel, the panel fills this control, and the
        /// bar manager owns a hidden bottom status bar along with the four dock areas. InitMapTools
        /// later adds toolbars to the top dock area.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcMapControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.axMapControl = new ESRI.ArcGIS.Controls.AxMapControl();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axMapControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.axMapControl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(952, 609);
            this.panel1.TabIndex = 5;
            // 
            // axMapControl
            // 
            this.axMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axMapControl.Location = new System.Drawing.Point(0, 0);
            this.axMapControl.Name = "axMapControl";
            this.axMapControl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMapControl.OcxState")));
            this.axMapControl.Size = new System.Drawing.Size(952, 609);
            this.axMapControl.TabIndex = 7;
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar3});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.DockManager = this.dockManager1;
            this.barManager1.Form = this;
            this.barManager1.MaxItemId = 1;
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            this.bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(952, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 609);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(952, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 609);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(952, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 609);
            // 
            // dockManager1
            // 
            this.dockManager1.Form = this;
            this.dockManager1.MenuManager = this.barManager1;
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane",
            "DevExpress.XtraBars.TabFormControl"});
            // 
            // UcMapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UcMapControl";
            this.Size = new System.Drawing.Size(952, 632);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axMapControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
