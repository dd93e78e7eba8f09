using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using Elrozo.Plugin.MapView;
using Elrozo.Plugin.MapView.Services;
using Elrozo.PluginServiceInterface;
using ESRI.ArcGIS.SystemUI;
using KGIS.Framework.Commands;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Maps;
using KGIS.Framework.Menus.Entities;
using KGIS.Framework.Platform;
using KGIS.Framework.Utils;
using KGIS.Framework.Views;
using UIShell.OSGi;
using DockStyle = KGIS.Framework.Views.DockStyle;

namespace Elrozo.Host
{
    /// <summary>
    /// The main window: the layer tree on the left, the map in the middle, dock areas on the right
    /// and at the bottom for the views commands open, and the status bar. It is the platform's
    /// host (views, status text) and hands an opened project to the platform.
    /// </summary>
    public class MainForm : Form, IPlatformHost
    {
        private readonly TabControl leftArea = new TabControl { Dock = System.Windows.Forms.DockStyle.Left, Width = 260 };
        private readonly TabControl rightArea = new TabControl { Dock = System.Windows.Forms.DockStyle.Right, Width = 320, Visible = false };
        private readonly TabControl bottomArea = new TabControl { Dock = System.Windows.Forms.DockStyle.Bottom, Height = 260, Visible = false };
        private readonly ToolStripStatusLabel coordinates = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly ToolStripStatusLabel output = new ToolStripStatusLabel();
        private readonly Dictionary<object, Form> wpfViews = new Dictionary<object, Form>();

        public MainForm(IBundleContext mapViewContext, string openPath)
        {
            Text = "Elrozo GIS";
            Width = 1280;
            Height = 800;
            Platform.Instance.Host = this;
            ExtensionShowWindow.MainWinForm = this;

            MainView = new MainViewClass(mapViewContext);
            MapControl = (UcMapControl)MainView.DocumentView;
            MapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            MapControl.ProjectOpened += (s, e) => MapsManager.Instance.CurrProjectInfo = e.Project;
            UCDataCatalog catalog = (UCDataCatalog)MainView.DefaultLeftDockPanel;
            TabPage catalogPage = new TabPage(catalog.Title);
            catalog.Dock = System.Windows.Forms.DockStyle.Fill;
            catalogPage.Controls.Add(catalog);
            leftArea.TabPages.Add(catalogPage);
            foreach (TabControl area in new[] { rightArea, bottomArea })
            {
                area.ControlAdded += (s, e) => ((Control)s).Visible = true;
                area.ControlRemoved += (s, e) => ((Control)s).Visible = ((TabControl)s).TabCount > 0;
                // 关闭 on a tab's context menu, for a view that asks for a close button: it closes
                // through the platform, so the view's own close handling runs.
                area.ContextMenuStrip = new ContextMenuStrip();
                ToolStripItem close = area.ContextMenuStrip.Items.Add("关闭", null, (s, e) => Platform.Instance.CloseView(SelectedView(area)));
                area.ContextMenuStrip.Opening += (s, e) =>
                {
                    System.Drawing.Point at = area.PointToClient(Cursor.Position);
                    for (int i = 0; i < area.TabCount; i++)
                        if (area.GetTabRect(i).Contains(at))
                            area.SelectedIndex = i;
                    close.Enabled = SelectedView(area)?.ShowCloseButton == true;
                };
            }
            // The platform's project menu.
            var project = new ToolStripMenuItem("工程");
            project.DropDownItems.Add("保存工程", null, (s, e) => MapControl.SaveProject());
            project.DropDownItems.Add("关闭工程", null, (s, e) => MapControl.CloseProject());
            MainMenuStrip = new MenuStrip();
            MainMenuStrip.Items.Add(project);
            StatusStrip status = new StatusStrip();
            status.Items.AddRange(new ToolStripItem[] { coordinates, output });
            Controls.Add(MapControl);
            Controls.Add(new Splitter { Dock = System.Windows.Forms.DockStyle.Left });
            Controls.Add(leftArea);
            Controls.Add(rightArea);
            Controls.Add(bottomArea);
            Controls.Add(status);
            Controls.Add(MainMenuStrip);

            MapControl.InitMapTools(LoadMenus(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Menus.xml")));
            // The toolbars follow the commands' states (editing started, a selection made...). The
            // sketch commands (删除草图, 完成草图, 完成绘制) are drawing while the current tool has a
            // sketch under way.
            List<object> commands = ((CommandManager)BundleRuntime.Instance.GetFirstOrDefaultService<ICommandManager>()).Commands;
            var refresh = new Timer { Interval = 500, Enabled = true };
            refresh.Tick += (s, e) =>
            {
                ITool tool = MapControl.getAxMapControl().CurrentTool;
                bool drawing = (tool as BaseToolCmd)?.HasSketch == true;
                foreach (object command in commands)
                    command.GetType().GetProperty("IsDrawing")?.SetValue(command, drawing);
                MapControl.RefreshToolState(tool);
            };
            OpenProject(openPath);
        }

        public MainViewClass MainView { get; }

        public UcMapControl MapControl { get; }

        /// <summary>
        /// The toolbars' menu configuration: pages of groups of items, one item per command.
        /// </summary>
        public static List<MenuPageEntity> LoadMenus(string path)
        {
            using (var stream = File.OpenRead(path))
                return (List<MenuPageEntity>)new XmlSerializer(typeof(List<MenuPageEntity>)).Deserialize(stream);
        }

        /// <summary>
        /// A map document or a project file given on the command line; with none, the last
        /// project in the recent-projects list, else the empty map.
        /// </summary>
        public void OpenProject(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                MapControl.CloseProject();
                MapControl.LoadProject();
            }
            else if (path.EndsWith(".mxd", StringComparison.OrdinalIgnoreCase))
            {
                // The map document is recorded in the current project's name and folder.
                MapsManager.Instance.CurrProjectInfo = new ProjectInfo();
                MapControl.LoadProjectByMxd(path);
            }
            else
            {
                MapControl.LoadProject(path);
            }
        }

        public IWin32Window MainWindow
        {
            get { return this; }
        }

        public Control GetDockArea(DockStyle area)
        {
            switch (area)
            {
                case DockStyle.Left:
                    return leftArea;
                case DockStyle.Right:
                    return rightArea;
                case DockStyle.Bottom:
                    return bottomArea;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Views that are not WinForms controls (the WPF panels) get a window of their own.
        /// </summary>
        public void ShowView(object view, bool isFloat)
        {
            if (!wpfViews.TryGetValue(view, out Form form))
            {
                form = new Form { Text = (view as KGIS.Framework.Views.IDockPanel)?.Title, Width = 420, Height = 520 };
                form.Controls.Add(HostWpf(view));
                form.FormClosed += (s, e) => { if (wpfViews.Remove(view)) Platform.Instance.CloseView(view as KGIS.Framework.Views.IDockPanel); };
                wpfViews[view] = form;
                form.Show(this);
            }
            form.Activate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Control HostWpf(object view)
        {
            return new System.Windows.Forms.Integration.ElementHost { Dock = System.Windows.Forms.DockStyle.Fill, Child = (System.Windows.UIElement)view };
        }

        private static IDockPanel SelectedView(TabControl area)
        {
            return area.SelectedTab?.Controls.OfType<IDockPanel>().FirstOrDefault();
        }

        public void CloseView(object view)
        {
            if (wpfViews.TryGetValue(view, out Form form))
            {
                wpfViews.Remove(view);
                form.Close();
            }
        }

        public void ShowStateText(string key, string text)
        {
            if (string.IsNullOrEmpty(key))
                coordinates.Text = text;
            else
                output.Text = text;
        }
    }
}
