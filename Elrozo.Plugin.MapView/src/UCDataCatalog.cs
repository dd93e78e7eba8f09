using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.SystemUI;
using Elrozo.Plugin.MapView.Commands;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using KGIS.Framework.Views;
using UIShell.OSGi;
using DockStyle = KGIS.Framework.Views.DockStyle;

namespace Elrozo.Plugin.MapView
{
    /// <summary>
    /// 数据目录: the left-dock layer tree. It is the map's TOC buddy (TocHook): the synchronizer
    /// hands it the map control, and it lists the map's groups and layers with their visibility.
    /// Right-clicking a node makes that node the map's custom property and opens the layer
    /// commands, which act on it.
    /// </summary>
    public class UCDataCatalog : UserControl, IDockPanel, ITOCControl
    {
        private readonly TreeView tree = new TreeView { Dock = System.Windows.Forms.DockStyle.Fill, CheckBoxes = true, HideSelection = false };
        private readonly ContextMenuStrip layerMenu = new ContextMenuStrip();
        private IMapControl3 buddy;
        private bool filling;

        public UCDataCatalog(IBundleContext context)
        {
            ID = Guid.NewGuid();
            Title = "数据目录";
            DockAreas = DockStyle.Left | DockStyle.Right;
            DefaultArea = DockStyle.Left;
            DockWidth = 240;
            Controls.Add(tree);
            AddCommand("添加数据", () => new CmdAddLayer());
            AddCommand("移除图层", () => new CmdRemoveLayer());
            AddCommand("缩放至图层", () => new CmdZoomToLayer());
            AddCommand("打开属性表", () => new CmdOpenAttrTable());
            AddCommand("清除比例尺范围", () => new LayerScaleThresholdsCommand());
            AddCommand("图层可选", () => new LayerSelectableCommand());
            AddCommand("仅此图层可选", () => new LayerSelectableOnlyOneCommand());
            AddCommand("所有图层可选", () => new AllLayerSelectableCommand());
            AddCommand("计算椭球面积", () => new ClaculationMJCmd());
            AddCommand("清空图层数据", () => new ClearFeatureCmd());
            tree.ContextMenuStrip = layerMenu;
            tree.NodeMouseClick += Tree_NodeMouseClick;
            tree.AfterSelect += Tree_AfterSelect;
            tree.AfterCheck += Tree_AfterCheck;
        }

        /// <summary>
        /// Handed to the map's ControlsSynchronizer as a framework control.
        /// </summary>
        public object TocHook
        {
            get { return this; }
        }

        public void SetBuddyControl(object pBuddy)
        {
            buddy = pBuddy as IMapControl3;
            RefreshTree();
        }

        /// <summary>
        /// Rebuilds the tree from the buddy's map: the map, its groups and layers, each checked
        /// when visible.
        /// </summary>
        public void RefreshTree()
        {
            if (buddy == null || buddy.Map == null)
                return;
            filling = true;
            tree.BeginUpdate();
            tree.Nodes.Clear();
            TreeNode root = new TreeNode(buddy.Map.Name) { Tag = buddy.Map, Checked = true };
            for (int i = 0; i < buddy.Map.LayerCount; i++)
                root.Nodes.Add(CreateNode(buddy.Map.get_Layer(i)));
            tree.Nodes.Add(root);
            tree.ExpandAll();
            tree.EndUpdate();
            filling = false;
        }

        private TreeNode CreateNode(ILayer layer)
        {
            TreeNode node = new TreeNode(layer.Name) { Tag = layer, Checked = layer.Visible };
            if (layer is ICompositeLayer group)
            {
                for (int i = 0; i < group.Count; i++)
                    node.Nodes.Add(CreateNode(group.get_Layer(i)));
            }
            return node;
        }

        private void AddCommand(string caption, Func<ICommand> create)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(caption) { Tag = create };
            item.Click += (s, e) => RunCommand(CommandOf(item));
            layerMenu.Items.Add(item);
        }

        /// <summary>
        /// The item's command, created on first use with the map's hook. A command whose class
        /// cannot load here (one that names WPF types, where there is no WPF) stays unavailable.
        /// </summary>
        private ICommand CommandOf(ToolStripItem item)
        {
            if (item.Tag is Func<ICommand> create)
            {
                try
                {
                    ICommand command = create();
                    command.OnCreate(buddy);
                    item.Tag = command;
                }
                catch (Exception ex)
                {
                    LogAPI.Debug(ex);
                    item.Tag = null;
                }
            }
            return item.Tag as ICommand;
        }

        private void RunCommand(ICommand command)
        {
            try
            {
                command?.OnClick();
            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex);
            }
            RefreshTree();
        }

        /// <summary>
        /// A right click selects the node first, so the layer menu acts on it.
        /// </summary>
        private void Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                tree.SelectedNode = e.Node;
        }

        /// <summary>
        /// The selected node becomes the map's custom property, and the layer menu shows each
        /// command's caption and state for it.
        /// </summary>
        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            (MapsManager.Instance.MapService as UcMapControl)?.SetCustomProperty(e.Node.Tag);
            foreach (ToolStripItem item in layerMenu.Items)
            {
                ICommand command = CommandOf(item);
                if (!string.IsNullOrEmpty(command?.Caption))
                    item.Text = command.Caption;
                item.Enabled = command != null && command.Enabled;
            }
        }

        private void Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (filling || !(e.Node.Tag is ILayer layer))
                return;
            layer.Visible = e.Node.Checked;
            buddy.ActiveView.Refresh();
        }

        #region 界面属性
        public Guid ID { get; set; }
        public string Title { get; set; }
        public DockStyle DockAreas { get; set; }
        public DockStyle DefaultArea { get; set; }
        public Size FloatSize { get; set; }
        public int DockWidth { get; set; }
        public int DockHeight { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool ShowAutoHideButton { get; set; }
        #endregion
    }
}
