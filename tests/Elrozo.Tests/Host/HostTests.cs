/*
 * Checks the host window. A project opens with its layers and name, every command entry in
 * Menus.xml appears once on the toolbars with a created command of the configured type, toolbar
 * states follow the edit session, and a saved project of either suffix reopens with its layers and
 * view centre. TwoLayers writes the two shapefiles these tests load, and ProjectMenu clicks a
 * main-menu drop-down entry by its text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ESRI.ArcGIS.Geometry;
using Elrozo.Plugin.MapView;
using Elrozo.Plugin.MapView.Commands;
using Elrozo.Tests.Support;
using KGIS.Framework.Maps;
using KGIS.Framework.Menus.Entities;
using KGIS.Framework.Utils.Helper;
using Xunit;

namespace Elrozo.Tests.Host
{
    public class HostTests
    {
        [Fact]
        public void TheMainWindowShowsTheProjectItsLayerTreeAndEveryConfiguredCommand()
        {
            string folder = TestData.NewFolder();
            HostFixture.Open(TestData.Project(folder, "host", TwoLayers(folder)));

            UcMapControl map = HostFixture.Form.MapControl;
            // TwoLayers supplies two layers, and the project name is the one passed to
            // TestData.Project.
            Assert.Equal(2, map.getAxMapControl().Map.LayerCount);
            Assert.Equal("host", ((Elrozo.PluginServiceInterface.ProjectInfo)MapsManager.Instance.CurrProjectInfo).ProjName);

            // Menus.xml is read from the test output folder and flattened through two levels of
            // Childs down to the command entries.
            List<MenuItemEntity> configured = Elrozo.Host.MainForm.LoadMenus(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Menus.xml")).SelectMany(p => p.Childs).SelectMany(g => g.Childs).ToList();
            List<BarItem> items = LayerMenu.All<ToolStrip>(map).SelectMany(t => t.Items.Cast<ToolStripItem>())
                .Select(i => (i.Tag as LinkPersistInfo)?.Item).Where(i => i != null).ToList();
            // Equal counts plus a Single lookup per caption mean each entry appears once and
            // nothing else is on the toolbars.
            Assert.Equal(configured.Count, items.Count);
            foreach (MenuItemEntity entry in configured)
            {
                BarItem item = items.Single(i => i.Caption == entry.Name);
                Assert.True(item.Tag != null, entry.CommandId + " was not created");
                // The item's Tag holds the created command, whose full type name must equal the
                // entry's CommandId.
                Assert.Equal(entry.CommandId, item.Tag.GetType().FullName);
            }

            TreeView tree = LayerMenu.Tree;
            // Sorted before comparing, so the tree's own node order does not matter.
            Assert.Equal(new[] { "地类图斑", "线状地物" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
        }

        [Fact]
        public void TheToolbarsFollowTheCommandsStates()
        {
            EditData.OpenProject();
            // WaitFor polls until the toolbar refresh catches up. The item is off because no
            // session exists yet.
            Assert.True(HostFixture.WaitFor(() => !MapToolbar.Item("添加要素").Enabled), "not editing: the sketch tool is off");
            MapToolbar.Click("开始编辑");
            try
            {
                Assert.True(HostFixture.WaitFor(() => MapToolbar.Item("添加要素").Enabled), "editing: the sketch tool is on");
            }
            finally
            {
                // Stops the session without saving even if the wait fails, so later tests do not
                // inherit it.
                new ESRI.ArcGIS.Controls.EngineEditorClass().StopEditing(false);
            }
        }

        [Theory]
        [InlineData(".KBG")]
        [InlineData(".mxd")]
        public void SaveProjectKeepsTheLayersAndTheExtentThatReopeningBringsBack(string suffix)
        {
            string folder = TestData.NewFolder();
            var layers = TwoLayers(folder);
            string project = Path.Combine(folder, "saved" + suffix);
            // An .mxd is written as a map document and a .KBG through TestData.Project; both open
            // through HostFixture.Open.
            if (suffix == ".mxd")
                File.WriteAllText(project, TestData.MapDocument("saved", layers));
            else
                TestData.Project(folder, "saved", layers);
            HostFixture.Open(project);
            // The Yes answer confirms the removal prompt, leaving only 地类图斑.
            MessageHelper.Answers.Enqueue(DialogResult.Yes);
            LayerMenu.Click<CmdRemoveLayer>("线状地物");
            MessageHelper.Answers.Clear();
            // Centres the view at (38500020, 3000080). After reopening, the extent's centre is
            // compared to the nearest metre.
            MapToolbar.ShowAt(38500020, 3000080, 0.5);

            ProjectMenu("保存工程");
            ProjectMenu("关闭工程");
            // Closing empties the map, so the layers and extent checked next can only come from
            // the saved file.
            Assert.Equal(0, HostFixture.AxMap.Map.LayerCount);
            HostFixture.Open(project);

            Assert.Equal(new[] { "地类图斑" }, Enumerable.Range(0, HostFixture.AxMap.Map.LayerCount).Select(i => HostFixture.AxMap.Map.get_Layer(i).Name));
            IEnvelope shown = HostFixture.AxMap.ActiveView.Extent;
            Assert.Equal(38500020, (shown.XMin + shown.XMax) / 2, 0);
            Assert.Equal(3000080, (shown.YMin + shown.YMax) / 2, 0);
        }

        // The parcels DLTB and the line XZDW in folder, as the layers 地类图斑 and 线状地物.
        private static (string, string)[] TwoLayers(string folder)
        {
            // A 100 m square parcel and a 500 m line along y 3000150, each with one DLBM value.
            TestData.Shapefile(Path.Combine(folder, "DLTB"), "DLBM:C10",
                new object[] { "POLYGON ((38500000 3000000, 38500000 3000100, 38500100 3000100, 38500100 3000000, 38500000 3000000))", "0101" });
            TestData.Shapefile(Path.Combine(folder, "XZDW"), "DLBM:C10",
                new object[] { "LINESTRING (38500000 3000150, 38500500 3000150)", "1003" });
            return new[] { ("地类图斑", Path.Combine(folder, "DLTB.shp")), ("线状地物", Path.Combine(folder, "XZDW.shp")) };
        }

        private static void ProjectMenu(string caption)
        {
            HostFixture.Form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Text == caption).PerformClick();
            // DoEvents runs the queued window messages, so the click's effects are in place before
            // the caller goes on.
            Application.DoEvents();
        }
    }
}
