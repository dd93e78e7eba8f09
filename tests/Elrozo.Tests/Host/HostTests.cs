using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Elrozo.Plugin.MapView;
using Elrozo.Tests.Support;
using KGIS.Framework.Maps;
using KGIS.Framework.Menus.Entities;
using Xunit;

namespace Elrozo.Tests.Host
{
    public class HostTests
    {
        [Fact]
        public void TheMainWindowShowsTheProjectItsLayerTreeAndEveryConfiguredCommand()
        {
            string folder = TestData.NewFolder();
            TestData.Shapefile(Path.Combine(folder, "DLTB"), "DLBM:C10",
                new object[] { "POLYGON ((38500000 3000000, 38500000 3000100, 38500100 3000100, 38500100 3000000, 38500000 3000000))", "0101" });
            TestData.Shapefile(Path.Combine(folder, "XZDW"), "DLBM:C10",
                new object[] { "LINESTRING (38500000 3000150, 38500500 3000150)", "1003" });
            HostFixture.Open(TestData.Project(folder, "host", ("地类图斑", Path.Combine(folder, "DLTB.shp")), ("线状地物", Path.Combine(folder, "XZDW.shp"))));

            UcMapControl map = HostFixture.Form.MapControl;
            Assert.Equal(2, map.getAxMapControl().Map.LayerCount);
            Assert.Equal("host", ((Elrozo.PluginServiceInterface.ProjectInfo)MapsManager.Instance.CurrProjectInfo).ProjName);

            List<MenuItemEntity> configured = Elrozo.Host.MainForm.LoadMenus(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Menus.xml")).SelectMany(p => p.Childs).SelectMany(g => g.Childs).ToList();
            List<BarItem> items = LayerMenu.All<ToolStrip>(map).SelectMany(t => t.Items.Cast<ToolStripItem>())
                .Select(i => (i.Tag as LinkPersistInfo)?.Item).Where(i => i != null).ToList();
            Assert.Equal(configured.Count, items.Count);
            foreach (MenuItemEntity entry in configured)
            {
                BarItem item = items.Single(i => i.Caption == entry.Name);
                Assert.True(item.Tag != null, entry.CommandId + " was not created");
                Assert.Equal(entry.CommandId, item.Tag.GetType().FullName);
            }

            TreeView tree = LayerMenu.Tree;
            Assert.Equal(new[] { "地类图斑", "线状地物" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
        }

        [Fact]
        public void TheToolbarsFollowTheCommandsStates()
        {
            EditData.OpenProject();
            Assert.True(WaitFor(() => !MapToolbar.Item("添加要素").Enabled), "not editing: the sketch tool is off");
            MapToolbar.Click("开始编辑");
            try
            {
                Assert.True(WaitFor(() => MapToolbar.Item("添加要素").Enabled), "editing: the sketch tool is on");
            }
            finally
            {
                new ESRI.ArcGIS.Controls.EngineEditorClass().StopEditing(false);
            }
        }

        // The host refreshes the toolbars on a timer: lets it run for up to three seconds.
        private static bool WaitFor(Func<bool> condition)
        {
            var wait = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && wait.ElapsedMilliseconds < 3000)
                Application.DoEvents();
            return condition();
        }
    }
}
