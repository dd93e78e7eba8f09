/*
 * Tests the attribute table opened from the layer tree's menu. OpenParcels builds a three-parcel
 * shapefile project, OpenTable opens the table and waits on the state bar until the table reports
 * its rows loaded, and the helpers read the grid's rows and selection and the map layer's
 * selection set. User input reaches the grid by invoking Control's protected mouse handlers
 * through reflection, and toolbar buttons are found by caption and clicked. Most tests close the
 * panel in a finally block, so a table left open cannot keep following the map's selection into
 * later tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Elrozo.Plugin.EngineEditor.Commands.Commands;
using Elrozo.Plugin.MapView;
using Elrozo.Plugin.MapView.Commands;
using Elrozo.Plugin.MapView.Views;
using Elrozo.Tests.Support;
using KGIS.Framework.Platform;
using KGIS.Framework.Utils.Interface;
using Xunit;

namespace Elrozo.Tests.MapView
{
    /// <summary>
    /// The attribute table (ViewAttrTable), opened from the layer tree's context menu: its rows,
    /// its selection kept in step with the map's, and its toolbar.
    /// </summary>
    public class AttributeTableTests
    {
        /// <summary>
        /// A shortcut to the host form's map control.
        /// </summary>
        private static UcMapControl Map => HostFixture.Form.MapControl;

        /// <summary>
        /// A project with the shapefile DLTB as the layer "parcels" (a caption in lower case that
        /// is not the class's name): three parcels side by side, FID 0 to 2.
        /// </summary>
        private static void OpenParcels()
        {
            // The three squares are each 100 m wide and sit 200 m apart along x. Their TBMJ values
            // 1.5, 2.5 and 3.5 are plain field values, not their geometric areas.
            string folder = TestData.NewFolder();
            TestData.Shapefile(Path.Combine(folder, "DLTB"), "DLBM:C10 TBMJ:F",
                new object[] { "POLYGON ((38500000 3000000, 38500000 3000100, 38500100 3000100, 38500100 3000000, 38500000 3000000))", "0101", 1.5 },
                new object[] { "POLYGON ((38500200 3000000, 38500200 3000100, 38500300 3000100, 38500300 3000000, 38500200 3000000))", "0301", 2.5 },
                new object[] { "POLYGON ((38500400 3000000, 38500400 3000100, 38500500 3000100, 38500500 3000000, 38500400 3000000))", "1001", 3.5 });
            // The layer's caption "parcels" differs from the class name DLTB. The map's
            // SelectFeature calls below address the class as "DLTB", while the table is opened by
            // the caption.
            HostFixture.Open(TestData.Project(folder, "table", ("parcels", Path.Combine(folder, "DLTB.shp"))));
        }

        /// <summary>
        /// Opens the layer's table from the layer menu and waits until it has loaded its rows.
        /// </summary>
        private static ViewAttrTable OpenTable(string layer)
        {
            // Dropping the old OutputMsg entry keeps the wait below from matching a load message
            // left by an earlier table.
            Platform.Instance.StateBar.Remove("OutputMsg");
            LayerMenu.Click<CmdOpenAttrTable>(layer);
            // The view's title is "属性表_" followed by the caption. Single fails if no table, or
            // more than one, carries that title.
            ViewAttrTable table = Platform.Instance.OpenViews.OfType<ViewAttrTable>().Single(v => v.Title == "属性表_" + layer);
            var clock = Stopwatch.StartNew();
            // Polls until the state bar's message starts with the table's title plus its
            // load-finished text. DoEvents pumps the UI thread so the load can post that message,
            // and the test fails after 10 seconds.
            while (!(Platform.Instance.StateBar.TryGetValue("OutputMsg", out string text) && text.StartsWith(table.Title + "属性表加载完成")))
            {
                Assert.True(clock.ElapsedMilliseconds < 10000, "the table did not load");
                Application.DoEvents();
            }
            // One more pump lets work queued behind the load message reach the grid before the
            // caller reads it.
            Application.DoEvents();
            return table;
        }

        private static DataGridView Grid(ViewAttrTable table) => LayerMenu.All<DataGridView>(table).Single();

        /// <summary>
        /// Cells are turned into text with the invariant culture, so 1.5 reads "1.5" under any
        /// current culture.
        /// </summary>
        private static string[][] Rows(ViewAttrTable table) => Grid(table).Rows.Cast<DataGridViewRow>()
            .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray();

        /// <summary>
        /// Indexes are of rows as the grid currently orders them, so after a sort they are display
        /// positions, not FIDs.
        /// </summary>
        private static int[] SelectedRows(ViewAttrTable table) => Grid(table).SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();

        private static int[] MapSelection(string layer)
        {
            // The layer is looked up by the upper-cased caption, for example "PARCELS" for
            // "parcels".
            IEnumIDs ids = ((IFeatureSelection)Map.GetFeatureLayerByLayerName(layer.ToUpper())).SelectionSet.IDs;
            ids.Reset();
            var list = new System.Collections.Generic.List<int>();
            // IEnumIDs.Next returns -1 once the IDs run out, which ends the loop.
            for (int id = ids.Next(); id >= 0; id = ids.Next())
                list.Add(id);
            return list.OrderBy(i => i).ToArray();
        }

        /// <summary>
        /// Clicks the table's toolbar button of that caption.
        /// </summary>
        private static void Press(ViewAttrTable table, string caption)
        {
            // Searches every ToolStrip in the table. Single fails if the caption matches no item
            // or more than one.
            LayerMenu.All<ToolStrip>(table).SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(i => i.Text == caption).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// The user's click (or double click) on a cell of the row.
        /// </summary>
        private static void ClickRow(ViewAttrTable table, int row, bool twice = false)
        {
            DataGridView grid = Grid(table);
            // The pointer goes 2 px inside the row's cell in column 1. Column 0 shows the FID, as
            // Rows shows.
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(1, row, false);
            var e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 2, cell.Y + 2, 0);
            // Calling the grid's protected handlers makes it react as to a real press and release,
            // without moving the system cursor.
            Raise(grid, "OnMouseDown", e);
            Raise(grid, "OnMouseUp", e);
            if (twice)
                Raise(grid, "OnDoubleClick", EventArgs.Empty);
            Application.DoEvents();
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // Looks up the protected method of that name on Control and invokes it with the single
            // event-args argument.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        [Fact]
        public void TheDockedTableClosesThroughItsTabsCloseAction()
        {
            OpenParcels();
            ViewAttrTable table = OpenTable("parcels");
            // Finds the tab control whose selected tab hosts the table, and uses that tab area's
            // "关闭" menu item, the same path a user's close takes.
            TabControl area = LayerMenu.All<TabControl>(HostFixture.Form).Single(t => t.SelectedTab?.Controls.Contains(table) == true);
            area.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "关闭").PerformClick();
            Application.DoEvents();

            Assert.DoesNotContain(table, Platform.Instance.OpenViews);
            Assert.Null(table.Parent);
            // The table's own close handling ran: it no longer follows the map's selection.
            Map.SelectFeature("DLTB", "1", false);
            Assert.Empty(SelectedRows(table));
        }

        [Fact]
        public void TheTableShowsTheLayersRowsAndItsSelectionFollowsTheMapAndTheOtherWayRound()
        {
            OpenParcels();
            ViewAttrTable table = OpenTable("parcels");
            try
            {
                // The columns are FID, DLBM and TBMJ.
                Assert.Equal(new[] { new[] { "0", "0101", "1.5" }, new[] { "1", "0301", "2.5" }, new[] { "2", "1001", "3.5" } }, Rows(table));

                ClickRow(table, 1);
                Assert.Equal(new[] { 1 }, MapSelection("parcels"));

                // The FIDs are passed as one comma-separated string.
                Map.SelectFeature("DLTB", "0,2", false);
                Application.DoEvents();
                Assert.Equal(new[] { 0, 2 }, SelectedRows(table));

                // Sorted by DLBM from high to low, FID 0 is the last row.
                Grid(table).Sort(Grid(table).Columns["DLBM"], System.ComponentModel.ListSortDirection.Descending);
                // After the descending sort the rows are 1001 (FID 2), 0301 (FID 1) and 0101 (FID
                // 0), so FID 0 maps to row 2.
                Map.SelectFeature("DLTB", "0", false);
                Application.DoEvents();
                Assert.Equal(new[] { 2 }, SelectedRows(table));
                // A refresh keeps both the sorted row selection and the map's selection.
                Press(table, "刷新");
                Assert.Equal(new[] { 2 }, SelectedRows(table));
                Assert.Equal(new[] { 0 }, MapSelection("parcels"));
                // The button inverts the selection. Rows 0 and 1 hold FIDs 2 and 1, which become
                // the map's selection {1, 2}.
                Press(table, "切换选择");
                Assert.Equal(new[] { 0, 1 }, SelectedRows(table));
                Assert.Equal(new[] { 1, 2 }, MapSelection("parcels"));
            }
            finally
            {
                table.ClosePanel();
            }
        }

        [Fact]
        public void ZoomToSelectionShowsTheSelectedFeatures()
        {
            OpenParcels();
            ViewAttrTable table = OpenTable("parcels");
            try
            {
                ClickRow(table, 2);
                // FID 2 spans x 38500400 to 38500500 and y 3000000 to 3000100, so the view centres
                // on (38500450, 3000050).
                Press(table, "缩放");
                IEnvelope extent = HostFixture.AxMap.ActiveView.Extent;
                Assert.Equal(38500450, (extent.XMin + extent.XMax) / 2, 3);
                Assert.Equal(3000050, (extent.YMin + extent.YMax) / 2, 3);
                // The shorter side comes out at 100.2 m, just above the 100 m square.
                Assert.Equal(100.2, Math.Min(extent.Width, extent.Height), 3);
            }
            finally
            {
                table.ClosePanel();
            }
        }

        [Fact]
        public void TheRecordButtonsMoveToTheFirstPreviousNextAndLastRecordAndSelectItOnTheMap()
        {
            OpenParcels();
            ViewAttrTable table = OpenTable("parcels");
            try
            {
                // Each record button moves the current cell and selects that row's feature on the
                // map. The rows are unsorted here, so row index equals FID.
                Press(table, "移动到表最后处");
                Assert.Equal(2, Grid(table).CurrentCell.RowIndex);
                Assert.Equal(new[] { 2 }, MapSelection("parcels"));
                Press(table, "上一条记录");
                Assert.Equal(new[] { 1 }, MapSelection("parcels"));
                Press(table, "移动到表开始初");
                Assert.Equal(0, Grid(table).CurrentCell.RowIndex);
                Assert.Equal(new[] { 0 }, MapSelection("parcels"));
                Press(table, "下一条记录");
                Assert.Equal(new[] { 1 }, MapSelection("parcels"));
                Assert.Equal(new[] { 1 }, SelectedRows(table));
            }
            finally
            {
                table.ClosePanel();
            }
        }

        [Fact]
        public void DeleteRemovesTheSelectedFeaturesInTheEditSession()
        {
            EditData.OpenProject();
            var start = new EngineEditingStartCmd();
            // The edit session is started through the command itself, hooked to the map, as the
            // toolbar would do it.
            start.OnCreate(HostFixture.AxMap.Object);
            start.OnClick();
            ViewAttrTable table = OpenTable("变更图斑");
            try
            {
                ClickRow(table, 1);
                Press(table, "删除");
                IFeatureClass parcels = Map.GetFeatureLayerByName("DLTBBG").FeatureClass;
                // One of the two features in DLTBBG was deleted. The table's single remaining row
                // shows OBJECTID 1.
                Assert.Equal(1, parcels.FeatureCount(null));
                Assert.Equal(new[] { new[] { "1", "0101", "水田", "10000", "1", "JC001" } }, Rows(table));

                // An edited feature, or its row, that the table has not loaded leaves it as it is.
                IFeature added = parcels.CreateFeature();
                // The new feature gets OBJECTID 3 but is never stored. Only the message about it
                // matters here.
                added.set_Value(parcels.FindField("OBJECTID"), 3);
                Platform.Instance.SendMsg(new NotifyMsgPackage { MsgType = "RefreshViewAttrTable", Content = added });
                var edited = new System.Data.DataTable();
                edited.Columns.Add("OBJECTID", typeof(int));
                edited.Columns.Add("DLBM");
                // A DataRow for the same unloaded OBJECTID 3 is the second form of the message.
                // Neither form may add a row.
                Platform.Instance.SendMsg(new NotifyMsgPackage { MsgType = "RefreshViewAttrTable", Content = edited.Rows.Add(3, "0102") });
                Assert.Equal(new[] { new[] { "1", "0101", "水田", "10000", "1", "JC001" } }, Rows(table));
            }
            finally
            {
                table.ClosePanel();
                // StopEditing(false) discards the session's edits, so the deletion does not carry
                // into other tests.
                new EngineEditorClass().StopEditing(false);
            }
        }

        [Fact]
        public void ShowSelectedPutsAShapefilesValuesInTheirColumns()
        {
            OpenParcels();
            ViewAttrTable table = OpenTable("parcels");
            try
            {
                // The shapefile's shape field is "Shape", not "SHAPE".
                Map.SelectFeature("DLTB", "1", false);
                Press(table, "显示所选记录");
                // Only FID 1's row is left, with its values under their own columns.
                Assert.Equal(new[] { new[] { "1", "0301", "2.5" } }, Rows(table));
            }
            finally
            {
                table.ClosePanel();
            }
        }

        [Fact]
        public void TheTableFollowsTheMapsSelectionAfterAFilterCellIsEditedAndNoLongerOnceClosed()
        {
            OpenParcels();
            ViewAttrTable table = OpenTable("parcels");
            // Each filter box carries its grid column in Tag, which picks the DLBM filter.
            TextBox filter = LayerMenu.All<TextBox>(table).Single(b => (b.Tag as DataGridViewColumn)?.Name == "DLBM");
            filter.Focus();
            // Only 0301 contains "03", so the grid shrinks to one row.
            filter.Text = "03";
            Assert.Single(Rows(table));
            // Clearing the text and moving focus back to the grid ends the filter edit before the
            // map's selection changes.
            filter.Text = "";
            Grid(table).Focus();
            Application.DoEvents();

            Map.SelectFeature("DLTB", "2", false);
            Application.DoEvents();
            Assert.Equal(new[] { 2 }, SelectedRows(table));

            table.ClosePanel();
            Map.SelectFeature("DLTB", "0", false);
            Application.DoEvents();
            // Selecting FID 0 on the map after the close leaves the grid on row 2.
            Assert.Equal(new[] { 2 }, SelectedRows(table));
        }

        [Fact]
        public void DoubleClickingARowZoomsToItsFeatureAlsoForALayerCaptionInLowerCase()
        {
            OpenParcels();
            ViewAttrTable table = OpenTable("parcels");
            try
            {
                // A double click on row 2 selects FID 2 on the map and centres the view on its
                // square, at x 38500450.
                ClickRow(table, 2, true);
                Assert.Equal(new[] { 2 }, MapSelection("parcels"));
                IEnvelope extent = HostFixture.AxMap.ActiveView.Extent;
                Assert.Equal(38500450, (extent.XMin + extent.XMax) / 2, 3);
            }
            finally
            {
                table.ClosePanel();
            }
        }
    }
}
