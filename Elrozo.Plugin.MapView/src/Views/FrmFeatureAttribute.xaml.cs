/*
 * Docked WPF panel that lists map features in a two-level tree and shows the chosen one in the
 * attrEdit attribute editor. The tree is rebuilt from the focus map's selection whenever the map
 * service reports a selection change or the platform sends a "RefreshFeatureAttribute" message.
 * Identify rebuilds it instead from a caller-supplied dictionary. Top-level nodes carry a feature
 * class in Tag and a layer label in Header, while child nodes carry a feature in Tag and its OID
 * in Header, which the handlers parse back to fetch the feature. Selecting a child binds it to the
 * editor, releasing the mouse flashes its shape, and a context menu attached on mouse down deletes
 * it, through the engine editor when an edit session is active and directly through the workspace
 * otherwise.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using KGIS.Framework.Commands;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using Elrozo.Plugin.MapView.Helper;
using KGIS.Framework.Platform;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Drawing;
using Elrozo.Plugin.MapView.Control;
using System.Windows.Input;
using KGIS.Framework.Utils.Helper;
using KGIS.Framework.Views;
using System.Runtime.InteropServices;
using KGIS.Framework.Core;

namespace Elrozo.Plugin.MapView.Views
{
    /// <summary>
    /// FrmFeatureAttribute.xaml 的交互逻辑
    /// </summary>
    public partial class FrmFeatureAttribute : UserControl, IDockPanel2
    {
        /// <summary>
        /// Supplies the focus map read by BindData, the active view refreshed after a delete, and
        /// the hook passed as the map control when flashing shapes.
        /// </summary>
        IHookHelper m_hookHelper;
        /// <summary>
        /// Captured once at construction for the selection subscription and flashing; BindData and
        /// ShowPanel read MapsManager.Instance.MapService again instead.
        /// </summary>
        IMapService _MapService;
        /// <summary>
        /// Its EditState decides whether a delete runs as an editor operation or as a direct
        /// workspace edit, and whether a non-right mouse press attaches the delete menu.
        /// </summary>
        IEngineEditor pEngineEditor = new EngineEditor();

        #region 构造函数
        /// <summary>
        /// The hook and map service are stored before the selection and notification handlers are
        /// subscribed, since both handlers call BindData, which reads the hook's focus map. Nothing
        /// in this class unsubscribes these two handlers.
        /// </summary>
        public FrmFeatureAttribute(IHookHelper hook)
        {
            m_hookHelper = hook;
            _MapService = MapsManager.Instance.MapService;
            InitializeComponent();
            InitPanel();
            _MapService.OnSelectionChanged += AxMapControl_OnSelectionChanged;
            Platform.Instance.NotifyMsgEven2 += NotifyMsg_NotifyMsgEven;
            #region 属性联动配置
            // Linkage rules for the attribute editor. Each code field gets two entries: one naming
            // its target name field with KeyValueEqual, and one carrying DisplayMemberPath
            // "DisplayName" and ValuePath "CODE". Only the DLBM rule sets IsGroup to true.
            List<Model.Linkage> configs = new List<Model.Linkage>();
            //地类名称
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "DLBM",
                SourcePropertyAliasName = "地类编码",
                TargetPropertyName = "DLMC",
                TargetPropertyAliasName = "地类名称",
                LinkageType = Enum.EnumLinkageType.KeyValueEqual,
                IsGroup = true
            });
            // Companion entry for the same source field, with only the display and value member
            // paths and no target or linkage type.
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "DLBM",
                SourcePropertyAliasName = "地类编码",
                DisplayMemberPath = "DisplayName",
                ValuePath = "CODE"
            });
            //图斑细化名称
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "TBXHDM",
                SourcePropertyAliasName = "图斑细化代码",
                TargetPropertyName = "TBXHMC",
                TargetPropertyAliasName = "图斑细化名称",
                LinkageType = Enum.EnumLinkageType.KeyValueEqual,
                IsGroup = false
            });
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "TBXHDM",
                SourcePropertyAliasName = "图斑细化代码",
                DisplayMemberPath = "DisplayName",
                ValuePath = "CODE"
            });
            //利用现状分类名称
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "LYXZFLBM",
                SourcePropertyAliasName = "利用现状分类编码",
                TargetPropertyName = "LYXZFLMC",
                TargetPropertyAliasName = "利用现状分类名称",
                LinkageType = Enum.EnumLinkageType.KeyValueEqual,
                IsGroup = false
            });
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "LYXZFLBM",
                SourcePropertyAliasName = "利用现状分类编码",
                DisplayMemberPath = "DisplayName",
                ValuePath = "CODE"
            });
            //种植属性名称
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "ZZSXDM",
                SourcePropertyAliasName = "种植属性代码",
                TargetPropertyName = "ZZSXMC",
                TargetPropertyAliasName = "种植属性名称",
                LinkageType = Enum.EnumLinkageType.KeyValueEqual,
                IsGroup = false
            });
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "ZZSXDM",
                SourcePropertyAliasName = "种植属性代码",
                DisplayMemberPath = "DisplayName",
                ValuePath = "CODE"
            });
            #region 地类编码=01
            //耕地类型
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "DLBM",
                SourcePropertyAliasName = "地类编码",
                SourcePropertyValue = "01",
                TargetPropertyName = "GDLX",
                TargetPropertyAliasName = "耕地类型",
                TargetPropertyValue = "Auto",
                IsReadOnly = false
            });
            //耕地坡度级别
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "DLBM",
                SourcePropertyAliasName = "地类编码",
                SourcePropertyValue = "01",
                TargetPropertyName = "GDPDJB",
                TargetPropertyAliasName = "耕地坡度级别",
                TargetPropertyValue = "Auto",
                IsReadOnly = false
            });
            //耕地等别
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "DLBM",
                SourcePropertyAliasName = "地类编码",
                SourcePropertyValue = "01",
                TargetPropertyName = "GDDB",
                TargetPropertyAliasName = "耕地等别",
                TargetPropertyValue = "Auto",
                IsReadOnly = false
            });
            //扣除地类编码
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "DLBM",
                SourcePropertyAliasName = "地类编码",
                SourcePropertyValue = "01",
                TargetPropertyName = "KCDLBM",
                TargetPropertyAliasName = "扣除地类编码",
                TargetPropertyValue = "Auto",
                IsReadOnly = false
            });
            //扣除系数
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "DLBM",
                SourcePropertyAliasName = "地类编码",
                SourcePropertyValue = "01",
                TargetPropertyName = "KCXS",
                TargetPropertyAliasName = "扣除系数",
                TargetPropertyValue = "Auto",
                IsReadOnly = false
            });
            //扣除面积
            configs.Add(new Model.Linkage()
            {
                SourcePropertyName = "DLBM",
                SourcePropertyAliasName = "地类编码",
                SourcePropertyValue = "01",
                TargetPropertyName = "KCMJ",
                TargetPropertyAliasName = "扣除面积",
                TargetPropertyValue = "Auto",
                IsReadOnly = false
            });
            #endregion

            // The assembled array replaces the editor's linkage configuration in one assignment.
            // The six entries after the code-name pairs apply only when DLBM equals "01", each
            // targeting a different field with TargetPropertyValue "Auto" and IsReadOnly false.
            attrEdit.LinkageCfg = configs.ToArray();
            #endregion
            //右键菜单
            ContextMenu = new System.Windows.Controls.ContextMenu();
            // The menu goes into the private ContextMenu property, which hides the inherited
            // FrameworkElement.ContextMenu, so the panel itself shows no menu; the tree mouse-down
            // handler attaches it to individual feature nodes instead.
            MenuItem item = new MenuItem();
            item.Header = "删除";
            item.Click += DeleteFeature_Click;
            ContextMenu.Items.Add(item);
        }

        /// <summary>
        /// Only messages whose MsgType is exactly "RefreshFeatureAttribute" rebuild the tree from
        /// the current selection; all others are ignored.
        /// </summary>
        private void NotifyMsg_NotifyMsgEven(KGIS.Framework.Utils.Interface.NotifyMsgPackage obj)
        {
            if (obj.MsgType == "RefreshFeatureAttribute")
            {
                BindData();
            }
        }

        #endregion

        #region 成员变量
        private ContextMenu ContextMenu { get; set; }
        public DockStyle _DockAreas;
        #endregion

        public event EventHandler CloseViewHandler;

        private void FrmFeatureAttribute_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void FrmFeatureAttribute_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 编辑字典
        /// </summary>
        /// <param name="sender"></param>
        private void attrEdit_EditDic(object sender)
        {

        }

        #region 事件处理
        /// <summary>
        /// Any selection change on the map service rebuilds the whole tree rather than patching the
        /// changed part.
        /// </summary>
        private void AxMapControl_OnSelectionChanged(Object sender, Object e)
        {
            BindData();
        }
        #endregion

        #region 数据绑定

        /// <summary>
        /// Rebuilds the tree from the focus map's feature selection, with AllFields set on the
        /// enumerator before Reset so each feature comes back with every field. Features are
        /// grouped under one parent per layer name and workspace path. For example, three selected
        /// features from one layer and one from another yield two parents with three and one
        /// children, and two same-named layers from different workspaces get separate parents.
        /// </summary>
        void BindData()
        {

            try
            {
                ClearData();
                IMap currentMap = m_hookHelper.FocusMap;
                ISelection pSelection = currentMap.FeatureSelection;
                IEnumFeatureSetup pEnumFeatureSetup = pSelection as IEnumFeatureSetup;
                pEnumFeatureSetup.AllFields = true;
                IEnumFeature pEnumFeature = (IEnumFeature)pEnumFeatureSetup;
                pEnumFeature.Reset();
                IFeature pFeature = null;
                while ((pFeature = pEnumFeature.Next()) != null)
                {
                    // The map service looks up the layer by the dataset's BrowseName, and the
                    // layer's Name, not the class name, becomes the group label.
                    var pFLayer = MapsManager.Instance.MapService.GetFeatureLayerByName(((pFeature.Class as FeatureClass) as IDataset).BrowseName);
                    string name = pFLayer.Name;
                    TreeViewItem parent = null;
                    // The loop does not stop at the first match, so the last matching parent is
                    // the one kept.
                    foreach (TreeViewItem child in tvDataList.Items)
                    {
                        // Both the header text and the workspace PathName must match; the parent's
                        // Tag is the feature class stored when that parent was created.
                        if (child.Header.ToString() == name && (child.Tag as FeatureClass as IDataset).Workspace.PathName == (pFeature.Class as FeatureClass as IDataset).Workspace.PathName)
                        {
                            parent = child;
                        }
                    }

                    if (parent == null)
                    {
                        parent = new TreeViewItem();
                        parent.IsExpanded = true;
                        parent.Header = name;
                        // The parent keeps the feature class so later handlers can re-fetch
                        // features by OID; ClearData releases it on the next rebuild.
                        parent.Tag = pFeature.Class;
                        this.tvDataList.Items.Add(parent);
                    }

                    TreeViewItem child1 = new TreeViewItem();
                    // The OID header is parsed back with int.Parse by the selection, mouse-up and
                    // delete handlers.
                    child1.Header = pFeature.OID;
                    child1.Tag = pFeature;
                    parent.Items.Add(child1);
                }
                // Every parent gets a child at creation, so Items[0] of the first parent exists;
                // selecting it raises SelectedItemChanged, which binds that feature to the editor.
                // With an empty selection the editor is emptied instead.
                if (this.tvDataList.Items != null && this.tvDataList.Items.Count > 0)
                {
                    (((this.tvDataList.Items[0] as TreeViewItem).Items[0]) as TreeViewItem).IsSelected = true;
                }
                else
                {
                    this.attrEdit.ClearData();
                }
            }
            catch (Exception ex)
            {
                // Errors, including one rethrown by ClearData, are logged and shown to the user
                // rather than passed back to the event source.
                LogAPI.Debug("要素属性 绑定数据 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("要素属性 绑定数据 时异常信息结束");
                MessageHelper.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Releases the COM feature class held by each top-level node before dropping all nodes.
        /// Any error is logged and rethrown, so BindData and Identify report it through their own
        /// handlers.
        /// </summary>
        public void ClearData()
        {
            try
            {
                foreach (TreeViewItem parent in this.tvDataList.Items)
                {
                    if (parent.Tag != null && parent.Tag is IFeatureClass)
                    {
                        ComReleaser.ReleaseCOMObject(parent.Tag as IFeatureClass);
                    }
                }
                tvDataList.Items.Clear();
            }
            catch (Exception ex)
            {
                LogAPI.Debug("要素属性 数据置空 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("要素属性 数据置空 时异常信息结束");
                throw ex;
            }
        }

        /// <summary>
        /// Fills the tree from a caller-built map of label to features instead of the map
        /// selection. Each non-empty key becomes one parent labeled with the key and tagged with
        /// its first feature's class, and later re-fetches by OID use that class for every feature
        /// under the key. Unlike BindData, parents are not merged by workspace. A null or empty
        /// dictionary leaves both tree and editor empty.
        /// </summary>
        public void Identify(Dictionary<string, List<IFeature>> pFeatureList)
        {
            try
            {
                ClearData();
                attrEdit.ClearData();
                if (pFeatureList == null || pFeatureList.Count == 0)
                {
                    return;
                }
                foreach (string key in pFeatureList.Keys)
                {
                    // Keys with no features are skipped, because the parent's Tag is taken from
                    // element 0.
                    if (pFeatureList[key].Count == 0)
                    {
                        continue;
                    }

                    TreeViewItem parent = null;
                    if (parent == null)
                    {
                        parent = new TreeViewItem();
                        parent.IsExpanded = true;
                        parent.Header = key;
                        parent.Tag = pFeatureList[key][0].Class;
                        this.tvDataList.Items.Add(parent);
                    }

                    foreach (var feature in pFeatureList[key])
                    {
                        TreeViewItem child1 = new TreeViewItem();
                        child1.Header = feature.OID;
                        child1.Tag = feature;
                        parent.Items.Add(child1);
                    }
                }
                // As in BindData, selecting the first feature node triggers the editor binding.
                if (this.tvDataList.Items != null && this.tvDataList.Items.Count > 0)
                {
                    (((this.tvDataList.Items[0] as TreeViewItem).Items[0]) as TreeViewItem).IsSelected = true;
                }
                else
                {
                    this.attrEdit.ClearData();
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("要素属性 识别 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("要素属性 识别 时异常信息结束");
                MessageHelper.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Only feature nodes pass the test below: a top-level node's Parent is the TreeView, not a
        /// TreeViewItem. The feature is re-read from the parent's class by the OID in the header
        /// and that fresh object is bound, not the Tag, and any delete menu left on the node is
        /// removed.
        /// </summary>
        private void tvDataList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (this.tvDataList.SelectedItem == null) return;
                TreeViewItem selectTreeItem = this.tvDataList.SelectedItem as TreeViewItem;
                if (selectTreeItem == null || selectTreeItem.Tag == null)
                {
                    return;
                }
                if (selectTreeItem.Parent is TreeViewItem parent && parent.Tag is IFeatureClass)
                {
                    int index = int.Parse(selectTreeItem.Header.ToString());
                    IFeatureClass fc = parent.Tag as IFeatureClass;
                    // If no row has this OID, the call fails and the catch below logs and shows
                    // the error.
                    IFeature pFeature = fc.GetFeature(index);
                    selectTreeItem.ContextMenu = null;
                    attrEdit.BindData(pFeature);
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("要素属性中 选中点击元素树 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("要素属性中 选中点击元素树 时异常信息结束");
                MessageHelper.ShowError(ex.Message);
            }
        }
        #endregion


        #region IPanel接口实现
        public Guid ID { get; set; }

        public DockStyle DockAreas { get; set; }

        public System.Drawing.Size FloatSize { get; set; }

        public int DockWidth { get; set; }

        public int DockHeight { get; set; }
        public DockStyle DefaultArea { get; set; }

        public bool ShowCloseButton { get; set; }

        public bool ShowAutoHideButton { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// 是否显示在结构树内
        /// </summary>
        public bool IsShowInMap { get; set; }

        /// <summary>
        /// Called from the constructor, so these docking values are already set when ShowPanel
        /// hands the control to Platform.Instance.OpenView.
        /// </summary>
        public void InitPanel()
        {
            this.DockAreas = DockStyle.Right;
            this.FloatSize = new System.Drawing.Size(400, 500);
            this.DefaultArea = DockStyle.Left;
            this.DockWidth = 300;
            this.ShowCloseButton = true;
            this.ShowAutoHideButton = true;
            this.Title = "要素属性";
        }

        /// <summary>
        /// Unsubscribes itself first, so each ShowPanel subscription leads to at most one
        /// ClosePanel call.
        /// </summary>
        private void Platform_CloseProjectEvent(object sender, object e)
        {
            MapsManager.Instance.MapService.ProjectClosed -= Platform_CloseProjectEvent;
            ClosePanel();
        }

        private void tvDataList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// On mouse release, binds the node's stored Tag feature to the editor and flashes the
        /// shape of the same OID re-read from the parent class, passing 1 and 500 to FlashShape
        /// with the hook cast to IMapControlDefault. Top-level nodes fail the parent test, so
        /// nothing happens for them.
        /// </summary>
        private void tvDataList_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem selectTreeItem = this.tvDataList.SelectedItem as TreeViewItem;
                if (selectTreeItem == null || selectTreeItem.Tag == null)
                {
                    return;
                }

                if (selectTreeItem.Parent is TreeViewItem parentTreeItem && parentTreeItem.Tag is IFeatureClass)
                {
                    int index = int.Parse(selectTreeItem.Header.ToString());
                    IFeatureClass fc = parentTreeItem.Tag as IFeatureClass;
                    IFeature pFeature = fc.GetFeature(index);
                    attrEdit.BindData(selectTreeItem.Tag);
                    IFillSymbol pFillSymbol = new SimpleFillSymbol();
                    pFillSymbol.Color = new RgbColor() { Red = 0, Green = 0, Blue = 255 };
                    _MapService.FlashShape(m_hookHelper.Hook as IMapControlDefault, pFeature.Shape, 1, 500);
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("要素属性中 元素树操作时鼠标抬起 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("要素属性中 元素树操作时鼠标抬起 时异常信息结束");
                MessageHelper.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Attaches the shared delete menu to the selected feature node. A right-button press
        /// attaches it regardless of edit state; other presses attach it only while the engine
        /// editor is editing. SelectedItemChanged clears a node's menu, so a newly selected node
        /// gets it back only through this handler.
        /// </summary>
        private void tvDataList_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    TreeViewItem selectTreeItem = this.tvDataList.SelectedItem as TreeViewItem;
                    if (selectTreeItem != null && selectTreeItem.Parent is TreeViewItem parentTreeItem && parentTreeItem.Tag is IFeatureClass)
                    {
                        selectTreeItem.ContextMenu = ContextMenu;
                    }
                }
                else
                {//可编辑图层右键
                    TreeViewItem selectTreeItem = this.tvDataList.SelectedItem as TreeViewItem;
                    if (selectTreeItem == null || pEngineEditor.EditState != esriEngineEditState.esriEngineStateEditing)
                    {
                        return;
                    }
                    if (selectTreeItem.Parent is TreeViewItem parentTreeItem && parentTreeItem.Tag is IFeatureClass)
                    {
                        selectTreeItem.ContextMenu = ContextMenu;
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("要素属性中 元素树操作时鼠标点击 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("要素属性中 元素树操作时鼠标点击 时异常信息结束");
                MessageHelper.ShowError(ex.Message);
            }
        }
        /// <summary>
        /// 删除要素
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteFeature_Click(object sender, RoutedEventArgs e)
        {
            // Declared outside the try so the catch can roll back a direct workspace edit that was
            // already started.
            IFeatureClass fc = null;
            IDataset pDataset = null;
            IWorkspace workspace = null;
            IWorkspaceEdit pWorkspaceEdit = null;
            try
            {
                TreeViewItem selectTreeItem = this.tvDataList.SelectedItem as TreeViewItem;
                if (selectTreeItem == null || selectTreeItem.Tag == null)
                {
                    return;
                }
                if (selectTreeItem.Parent is TreeViewItem parentTreeItem && parentTreeItem.Tag is IFeatureClass)
                {
                    fc = parentTreeItem.Tag as IFeatureClass;
                    string imageLayerName = string.Empty;
                    // The confirmation text names the layer by the node header, falling back to
                    // the class alias when the header is null or blank.
                    if (parentTreeItem.Header != null && !string.IsNullOrWhiteSpace(parentTreeItem.Header.ToString()))
                    {
                        imageLayerName = parentTreeItem.Header.ToString();
                    }
                    else
                    {
                        imageLayerName = fc.AliasName;
                    }
                    // OID of the feature to delete, parsed from the child node's header.
                    int index = int.Parse(selectTreeItem.Header.ToString());
                    //如果该图层在可编辑状态
                    if (pEngineEditor.EditState == esriEngineEditState.esriEngineStateEditing)
                    {
                        // The editor operation opens before the prompt, so a No answer must abort
                        // it; after Yes the deletion is recorded as one operation named
                        // DeleteFeature.
                        pEngineEditor.StartOperation();
                        //方式1
                        string tips = string.Format("是否删除{0}图层OID={1}的数据？删除后数据不可撤回，请谨慎操作！", imageLayerName, index);
                        var result = MessageHelper.ShowYesNoAndTips(tips);
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            //删除要素
                            IFeature pFeature = fc.GetFeature(index);
                            pFeature.Delete();
                            // The node is removed only after StopOperation returns, found through
                            // its parent's index among the top-level items; if GetFeature or
                            // Delete throws, the tree stays unchanged.
                            pEngineEditor.StopOperation("DeleteFeature");
                            //删除的树节点
                            int parentIndex = this.tvDataList.Items.IndexOf(selectTreeItem.Parent);
                            (this.tvDataList.Items[parentIndex] as TreeViewItem).Items.Remove(selectTreeItem);
                        }
                        else
                        {
                            pEngineEditor.AbortOperation();
                            return;
                        }
                    }
                    else
                    {
                        // Without an active editor session the delete goes straight to the feature
                        // class's workspace, asking with an OK/Cancel box instead of the Yes/No
                        // tip dialog.
                        pDataset = fc as IDataset;
                        workspace = pDataset.Workspace;
                        pWorkspaceEdit = workspace as IWorkspaceEdit;

                        //方式2
                        string tips = string.Format("是否删除{0}图层OBJECTID={1}的数据？删除后数据不可撤回，请谨慎操作！", imageLayerName, index);
                        var result = System.Windows.Forms.MessageBox.Show(tips, "删除提示", System.Windows.Forms.MessageBoxButtons.OKCancel);
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            //方式2
                            pWorkspaceEdit.StartEditing(true);
                            // StartEditing(true) opens a session with undo enabled and
                            // StopEditing(true) saves it, so the delete is written to the
                            // workspace as soon as the operation stops.
                            pWorkspaceEdit.StartEditOperation();
                            IFeature pFeature = fc.GetFeature(index);
                            pFeature.Delete();
                            pWorkspaceEdit.StopEditOperation();
                            pWorkspaceEdit.StopEditing(true);
                            //删除的树节点
                            int parentIndex = this.tvDataList.Items.IndexOf(selectTreeItem.Parent);
                            (this.tvDataList.Items[parentIndex] as TreeViewItem).Items.Remove(selectTreeItem);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("要素属性中 删除要素 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("要素属性中 删除要素 时异常信息结束");
                // AbortOperation runs on any failure, even on the direct-workspace path where no
                // editor operation was started; that path's own session is ended unsaved.
                pEngineEditor.AbortOperation();
                // Only a session still open, for example when GetFeature or Delete threw between
                // StartEditing and StopEditing, is rolled back and closed without saving.
                if (pWorkspaceEdit != null && pWorkspaceEdit.IsBeingEdited())
                {
                    pWorkspaceEdit.AbortEditOperation();
                    pWorkspaceEdit.StopEditing(false);
                }
                MessageHelper.Show("删除要素失败：" + ex.Message);
            }
            finally
            {
                // Runs on every exit, including the cancel returns, so the map redraws even when
                // nothing was deleted.
                m_hookHelper.ActiveView.Refresh();
            }
        }

        /// <summary>
        /// Opens the view through the platform, then ties ClosePanel to the map service's
        /// ProjectClosed event when a service exists.
        /// </summary>
        public void ShowPanel()
        {
            Platform.Instance.OpenView(this, false);
            if(MapsManager.Instance.MapService != null)
            {
                MapsManager.Instance.MapService.ProjectClosed += new EventHandler(Platform_CloseProjectEvent);
            }
        }

        public void ClosePanel()
        {
            Platform.Instance.CloseView(this);
        }

        /// <summary>
        /// Raises CloseViewHandler with null event args; does nothing when no handler is attached.
        /// </summary>
        public void ClosePanelInvoke()
        {
            CloseViewHandler?.Invoke(this, null);
        }

        #endregion
    }
}
