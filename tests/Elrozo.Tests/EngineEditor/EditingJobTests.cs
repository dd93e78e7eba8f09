/*
 * Drives the editing commands and tools as a user would. Items are found on the host's toolbars by
 * caption and clicked, and tools become the map's current tool and receive mouse and key events at
 * pixels computed from metre offsets. Each test begins with StartEditing, which reopens the
 * EditData project and sets the view extent. The constructor queues an OK answer so message boxes
 * do not wait. Dispose clears the current tool, stops any session without saving, and clears the
 * answer queue. Assertions read back feature counts, vertices and areas from the layers' feature
 * classes, or the geometries handed to OnDrawEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using Elrozo.Plugin.EngineEditor.Commands.Tools;
using Elrozo.Plugin.EngineEditor.Model;
using Elrozo.Tests.Support;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Utils.Helper;
using Xunit;

namespace Elrozo.Tests.EngineEditor
{
    /// <summary>
    /// 004's editing commands and tools as users run them from the host's toolbars (the items of
    /// Menus.xml), on the change parcels DLTBBG (two 100 m squares side by side, OBJECTID 1 and 2)
    /// and the line XZDW (y = 150) of EditData; coordinates are metres from (38500000, 3000000).
    /// </summary>
    public class EditingJobTests : IDisposable
    {
        /// <summary>
        /// Origin of the test data; every helper below takes offsets in metres from it.
        /// </summary>
        private const double X0 = 38500000, Y0 = 3000000;
        /// <summary>
        /// A new EngineEditorClass reports the engine's one shared session, so a single static
        /// instance serves every test and Dispose.
        /// </summary>
        private static readonly EngineEditorClass Editor = new EngineEditorClass();

        /// <summary>
        /// Looked up by name on each use because each test reopens the project, which brings new
        /// layer objects.
        /// </summary>
        private static IFeatureLayer Parcels => HostFixture.Form.MapControl.GetFeatureLayerByName("DLTBBG");
        private static IFeatureLayer Lines => HostFixture.Form.MapControl.GetFeatureLayerByName("XZDW");

        // A message box would wait for a user: while an answer is queued, none is shown.
        public EditingJobTests()
        {
            MessageHelper.Answers.Enqueue(DialogResult.OK);
        }

        // The current tool ended, the edit session ended and the toolbars showing it.
        public void Dispose()
        {
            // The tool is cleared before the session stops, so a tool that acts on leaving (the
            // edit tool stores its sketch) still has a session to act in.
            HostFixture.AxMap.CurrentTool = null;
            if (Editor.EditState == esriEngineEditState.esriEngineStateEditing)
                Editor.StopEditing(false);
            // Refreshes the toolbars to the not-editing state that the next test's StartEditing
            // expects.
            HostFixture.Form.MapControl.RefreshToolState(null);
            MessageHelper.Answers.Clear();
        }

        /// <summary>
        /// Every item on every ToolStrip under the map control; each link's Tag carries its
        /// LinkPersistInfo.
        /// </summary>
        private static IEnumerable<ToolStripItem> ToolbarLinks() => LayerMenu.All<ToolStrip>(HostFixture.Form.MapControl).SelectMany(t => t.Items.Cast<ToolStripItem>());

        /// <summary>
        /// Returns the first bar item with this caption whose Tag is set, skipping items that carry
        /// no Tag. First throws if nothing matches.
        /// </summary>
        private static BarItem Item(string caption) => ToolbarLinks().Select(l => (l.Tag as LinkPersistInfo)?.Item).First(i => i?.Caption == caption && i.Tag != null);

        // Clicks the toolbar item of a tool, which makes it the map's current tool.
        private static ITool Tool(string caption)
        {
            Item(caption).PerformClick();
            return HostFixture.AxMap.CurrentTool;
        }

        /// <summary>
        /// The combo box hosted for the 目标图层 item. Single throws if the toolbars hold none or more
        /// than one.
        /// </summary>
        private static ComboBox TargetList() => ToolbarLinks().OfType<ToolStripControlHost>()
            .Where(l => (l.Tag as LinkPersistInfo)?.Item.Caption == "目标图层").Select(l => l.Control.Controls[0]).OfType<ComboBox>().Single();

        // Picks the layer among the entries the target-layer list holds (Mono's list opens with
        // the entries the box holds at the click).
        private static void Pick(string caption)
        {
            ComboBox list = TargetList();
            // IndexOf returns -1 for a caption the list lacks, and setting -1 clears the selection
            // instead of failing here.
            list.SelectedIndex = list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(caption);
        }

        // The project open with some room round the data (the toolbars showing that nothing is
        // being edited: the target-layer list empty), editing started from the toolbar.
        private static void StartEditing()
        {
            EditData.OpenProject();
            // Refreshing before zooming and clicking leaves the target-layer list empty, which the
            // first-pick test relies on.
            HostFixture.Form.MapControl.RefreshToolState(null);
            // 260 m by 210 m: a 30 m margin round the parcels (x 0 to 200, y 0 to 100) and the
            // line at y 150.
            HostFixture.AxMap.ActiveView.Extent = new EnvelopeClass { XMin = X0 - 30, YMin = Y0 - 30, XMax = X0 + 230, YMax = Y0 + 180 };
            Item("开始编辑").PerformClick();
        }

        // The context menu on screen (Mono keeps every window it has made in Hwnd.windows): picks
        // the entry and closes the menu.
        private static void Choose(string caption)
        {
            // Reads the private static Hwnd.windows table of Mono's System.Windows.Forms by
            // reflection. GetType returns null where that type is absent, so this helper only
            // works there.
            Hashtable windows = (Hashtable)typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd").GetField("windows", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Single with Visible: exactly one context menu must be open when this is called.
            ContextMenuStrip menu = windows.Keys.Cast<IntPtr>().Select(Control.FromHandle).OfType<ContextMenuStrip>().Single(m => m.Visible);
            try
            {
                menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == caption).PerformClick();
            }
            finally
            {
                // Closed in finally, so a failed lookup of the entry leaves no menu open for later
                // steps.
                menu.Close();
            }
        }

        private static int ParcelCount => Parcels.FeatureClass.FeatureCount(null);

        /// <summary>
        /// Pixels come from map coordinates through HostFixture.Pixel, so they depend on the extent
        /// StartEditing set.
        /// </summary>
        private static System.Drawing.Point Pixel(double dx, double dy) => HostFixture.Pixel(X0 + dx, Y0 + dy);

        private static void Click(ITool tool, double dx, double dy, int button = 1)
        {
            // Button 1 is the left button and 2 the right, as the right-click steps use it; the
            // move puts the pointer in place before the press.
            System.Drawing.Point p = Pixel(dx, dy);
            tool.OnMouseMove(0, 0, p.X, p.Y);
            tool.OnMouseDown(button, 0, p.X, p.Y);
            tool.OnMouseUp(button, 0, p.X, p.Y);
        }

        private static void Drag(ITool tool, double fromX, double fromY, double toX, double toY)
        {
            System.Drawing.Point a = Pixel(fromX, fromY), b = Pixel(toX, toY);
            tool.OnMouseMove(0, 0, a.X, a.Y);
            tool.OnMouseDown(1, 0, a.X, a.Y);
            // The move is made with button 1 held, so the tool sees a drag rather than a hover.
            tool.OnMouseMove(1, 0, b.X, b.Y);
            tool.OnMouseUp(1, 0, b.X, b.Y);
        }

        private static void Sketch(ITool tool, params double[] xy)
        {
            // xy holds x, y pairs of offsets, and each pair becomes one click.
            for (int i = 0; i < xy.Length; i += 2)
                Click(tool, xy[i], xy[i + 1]);
        }

        private static IFeature Feature(IFeatureLayer layer, int oid) => layer.FeatureClass.GetFeature(oid);

        private static List<IFeature> Features(IFeatureLayer layer)
        {
            List<IFeature> features = new List<IFeature>();
            // A null filter walks every feature. With recycling false, each NextFeature returns
            // its own object, so the list's entries stay distinct.
            IFeatureCursor cursor = layer.FeatureClass.Search(null, false);
            for (IFeature f = cursor.NextFeature(); f != null; f = cursor.NextFeature())
                features.Add(f);
            return features;
        }

        private static List<IPoint> Vertices(IGeometry shape)
        {
            IPointCollection points = (IPointCollection)shape;
            return Enumerable.Range(0, points.PointCount).Select(i => points.get_Point(i)).ToList();
        }

        /// <summary>
        /// Matches within 1e-6 m, for vertices that snapping or tracing should place exactly on a
        /// known corner, unlike Near's half-metre tolerance.
        /// </summary>
        private static bool HasVertex(IGeometry shape, double dx, double dy) => Vertices(shape).Any(p => Math.Abs(p.X - X0 - dx) < 1e-6 && Math.Abs(p.Y - Y0 - dy) < 1e-6);

        // Within a pixel of the point.
        private static bool Near(IPoint p, double dx, double dy) => Math.Abs(p.X - X0 - dx) < 0.5 && Math.Abs(p.Y - Y0 - dy) < 0.5;

        private static double Area(IGeometry shape) => ((IArea)shape).Area;

        // Sketch ends raise OnDrawEnd: the geometries it is handed.
        private static List<IGeometry> DrawEnds()
        {
            List<IGeometry> ends = new List<IGeometry>();
            // Replaces any OnDrawEnd handler and stores a clone of each geometry, so later changes
            // to the sketch do not reach the list. Callers reset the handler to null in finally.
            EditorSettingClass.Instance.OnDrawEnd = (s, g) => ends.Add(((ESRI.ArcGIS.esriSystem.IClone)g).Clone() as IGeometry);
            return ends;
        }

        [Fact]
        public void StartEditingStartsNoSessionOnAGeodatabaseOfAnotherName()
        {
            // A geodatabase folder named other than 变更范围成果.gdb, holding one triangular parcel.
            string folder = TestData.NewFolder();
            string gdb = Path.Combine(folder, "其他成果.gdb");
            TestData.Shapefile(Path.Combine(gdb, "TBBG", "DLTBBG"), "DLBM:C10",
                new object[] { "POLYGON ((38500000 3000000, 38500000 3000100, 38500100 3000100, 38500000 3000000))", "0101" });
            HostFixture.Open(TestData.Project(folder, "other", ("变更图斑", Path.Combine(gdb, "DLTBBG"))));
            BarItem start = Item("开始编辑");
            // The command reports itself enabled, so the session fails to start from the click
            // itself, not because the item is disabled.
            Assert.True(((ICommand)start.Tag).Enabled);
            start.PerformClick();
            Assert.Equal(esriEngineEditState.esriEngineStateNotEditing, Editor.EditState);
        }

        [Fact]
        public void TheTargetLayerListIsFilledWhenEditingStartsAndPickingALayerMakesItTheTarget()
        {
            StartEditing();
            // Before any pick, the bar item's repository lists the two editable layers in this
            // order.
            Assert.Equal(new[] { "变更图斑", "线状地物" }, ((DevExpress.XtraEditors.Repository.RepositoryItemComboBox)((BarEditItem)Item("目标图层")).Edit).Items.Select(i => i.ToString()));
            // The modify task is set first so that the pick can be seen switching it to the create
            // task.
            Editor.CurrentTask = Editor.GetTaskByUniqueName("ControlToolsEditing_ModifyFeatureTask");
            Pick("线状地物");
            Assert.Same(Lines, Editor.TargetLayer);
            Assert.Equal("ControlToolsEditing_CreateNewFeatureTask", Editor.CurrentTask.UniqueName);
        }

        [Fact]
        public void TheFirstPickInTheTargetLayerListAfterEditingStartsMakesThatLayerTheTarget()
        {
            StartEditing();
            Pick("线状地物");
            Assert.Same(Lines, Editor.TargetLayer);
            // The box's text follows the first pick made after the list was filled.
            Assert.Equal("线状地物", TargetList().Text);
        }

        [Fact]
        public void TheTargetLayerListShowsTheEntryOfATargetLayerSetElsewhere()
        {
            StartEditing();
            Pick("变更图斑");
            // Another part of the program makes the line layer the target.
            Editor.SetTargetLayer(Lines, 0);
            // Both the bar item's EditValue and the combo's selection must follow a target set
            // outside the list.
            Assert.Same(Lines, ((CboItemEntity)((BarEditItem)Item("目标图层")).EditValue).Value);
            Assert.Equal("线状地物", TargetList().SelectedItem.ToString());
        }

        [Fact]
        public void AddFeatureStoresAClickedPolygonInTheTargetLayerAndHandsALineToOnDrawEnd()
        {
            StartEditing();
            List<IGeometry> ends = DrawEnds();
            try
            {
                ITool add = Tool("添加要素");
                // A 60 m by 30 m rectangle above the parcels (x 20 to 80, y 110 to 140), so 1800
                // m². The range allows for pixel rounding of the clicks.
                Sketch(add, 20, 110, 20, 140, 80, 140, 80, 110);
                add.OnDblClick();
                Assert.Equal(3, Parcels.FeatureClass.FeatureCount(null));
                Assert.InRange(Area(Features(Parcels).Last().Shape), 1750, 1850);

                Pick("线状地物");
                // With the line layer as target, the same tool sketches a two-point line. ends[0]
                // is the earlier polygon and ends[1] this line.
                Sketch(add, 20, 120, 180, 130);
                add.OnDblClick();
                Assert.Equal(2, ends.Count);
                Assert.IsAssignableFrom<IPolyline>(ends[1]);
                Assert.Equal(2, Vertices(ends[1]).Count);
                Assert.Equal(1, Lines.FeatureClass.FeatureCount(null));
            }
            finally
            {
                EditorSettingClass.Instance.OnDrawEnd = null;
            }
        }

        [Fact]
        public void ARightClickTakesBackTheLastVertexOfALineSketch()
        {
            StartEditing();
            Pick("线状地物");
            List<IGeometry> ends = DrawEnds();
            try
            {
                ITool add = Tool("添加要素");
                // After the three clicks, the right click at (100, 120) takes that vertex back,
                // leaving (20, 120) and (60, 130). The next click adds (180, 130), so the line
                // ends with three points.
                Sketch(add, 20, 120, 60, 130, 100, 120);
                Click(add, 100, 120, 2);
                Sketch(add, 180, 130);
                add.OnDblClick();
                List<IPoint> line = Vertices(ends.Single());
                Assert.Equal(3, line.Count);
                Assert.True(Near(line[1], 60, 130) && Near(line[2], 180, 130));
            }
            finally
            {
                EditorSettingClass.Instance.OnDrawEnd = null;
            }
        }

        [Fact]
        public void DeleteFeatureDeletesTheSelectedFeatures()
        {
            StartEditing();
            // Parcel 1 is selected by OBJECTID, and the delete item removes the selection, leaving
            // only OID 2.
            HostFixture.Form.MapControl.SelectFeature("DLTBBG", "1", false);
            Item("删除要素").PerformClick();
            Assert.Equal(new[] { 2 }, Features(Parcels).Select(f => f.OID));
        }
        [Fact]
        public void TheEditToolSelectsMovesAndDragsTheVerticesOfAFeature()
        {
            StartEditing();
            ITool edit = Tool("编辑");
            // A click inside parcel 1 selects it. Dragging from the same point moves the whole
            // feature 30 m down, so its top edge goes from y 100 to about 70 and the area stays
            // 10000.
            Click(edit, 50, 50);
            Assert.Equal(1, HostFixture.AxMap.Map.SelectionCount);
            Drag(edit, 50, 50, 50, 20);
            IGeometry moved = Feature(Parcels, 1).Shape;
            Assert.InRange(moved.Envelope.YMax - Y0, 69, 71);
            Assert.Equal(10000, Area(moved), 6);

            // The double-click opens the vertices, and the drag takes the moved top-right corner
            // (100, about 70) to (130, 90). The click on empty ground at (180, 165) ends the
            // sketch and clears the selection.
            edit.OnDblClick();
            Drag(edit, 100, moved.Envelope.YMax - Y0, 130, 90);
            Click(edit, 180, 165);
            Assert.Contains(Vertices(Feature(Parcels, 1).Shape), p => Near(p, 130, 90));
            Assert.Equal(0, HostFixture.AxMap.Map.SelectionCount);
        }

        [Fact]
        public void TheEditToolOffersThePickerWhereFeaturesMeetAndActsThroughItsTwoContextMenus()
        {
            StartEditing();
            ITool edit = Tool("编辑");
            // On the edge the two parcels share: both are offered (the picker, WPF, is not shown here).
            Click(edit, 100, 50);
            // Reads the tool's private listSelectObjectID by reflection: the ids offered at the
            // click.
            Assert.Equal(new[] { 1, 2 }, (List<int>)edit.GetType().GetField("listSelectObjectID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(edit));

            // The feature menu, on the selected parcel.
            Click(edit, 100, 50, 2);
            // One parcel is left. Parcel 2 is edited next, so the one deleted here is parcel 1.
            Choose("删除");
            Assert.Equal(1, ParcelCount);

            // The vertex menu, on the sketch of the other parcel: its corner goes, then the sketch is stored.
            Click(edit, 150, 50);
            edit.OnDblClick();
            // Selecting the corner (200, 100) and deleting it from the vertex menu leaves the
            // triangle (100,0), (100,100), (200,0), half the square: 5000.
            Click(edit, 200, 100);
            Click(edit, 200, 100, 2);
            Choose("删除折点");
            Click(edit, 150, 50, 2);
            Choose("完成草图");
            Assert.Equal(5000, Area(Feature(Parcels, 2).Shape), 6);
        }

        [Fact]
        public void TheDeleteVertexCommandIsCheckedByTheEditToolAndDeletesTheVertexClicked()
        {
            StartEditing();
            ITool edit = Tool("编辑");
            Click(edit, 50, 50);
            edit.OnDblClick();
            // The command is read from the item's Tag so that its Checked state can be followed
            // after the click.
            ICommand delete = (ICommand)Item("删除节点").Tag;
            Item("删除节点").PerformClick();
            Assert.True(delete.Checked);
            // With the vertex command on, a click on the corner (0, 100) removes it, turning the
            // square into a triangle of 5000.
            Click(edit, 0, 100);
            // Leaving the edit tool stores the sketch and ends the vertex command.
            HostFixture.AxMap.CurrentTool = null;
            Assert.Equal(5000, Area(Feature(Parcels, 1).Shape), 6);
            Assert.False(delete.Checked);
        }

        [Fact]
        public void ADoubleClickOnTheMapOpensTheFeaturesVerticesForEditing()
        {
            StartEditing();
            Tool("编辑");
            // As the map control has them from WinForms: the double-click before the second release.
            foreach (string e in new[] { "OnMouseDown", "OnMouseUp", "OnMouseDown", "OnMouseDoubleClick", "OnMouseUp" })
                MapToolbar.Mouse(e, MouseButtons.Left, Pixel(50, 50));
            // Moves parcel 1's top-right corner (100, 100) to (130, 90).
            MapToolbar.Drag(MouseButtons.Left, Pixel(100, 100), Pixel(130, 90));
            Item("删除节点").PerformClick();
            // Removes the corner (0, 100): the closed ring's five points drop to four.
            foreach (string e in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                MapToolbar.Mouse(e, MouseButtons.Left, Pixel(0, 100));
            HostFixture.AxMap.CurrentTool = null;
            IGeometry shape = Feature(Parcels, 1).Shape;
            Assert.Contains(Vertices(shape), p => Near(p, 130, 90));
            Assert.False(HasVertex(shape, 0, 100));
            Assert.Equal(4, Vertices(shape).Count);
        }

        [Fact]
        public void TheSketchCommandsSendTheirKeysToTheCurrentTool()
        {
            StartEditing();
            ITool add = Tool("添加要素");
            // Drawing polls until the host's toolbar refresh catches up, so each check holds only
            // once the toolbars reflect the sketch.
            Assert.True(Drawing(false), "no sketch: the sketch commands are grey");
            Sketch(add, 20, 110, 20, 140, 80, 140);
            Assert.True(Drawing(true), "a sketch under way: the sketch commands are on");
            // 完成草图 and 完成绘制 each store the sketch as a new parcel (count 3, then 4). After 删除草图
            // the double-click has nothing to store, so the count stays at 4.
            Item("完成草图").PerformClick();
            Assert.Equal(3, ParcelCount);
            Assert.True(Drawing(false), "the sketch finished: the sketch commands are grey");
            Sketch(add, 120, 110, 120, 140, 180, 140);
            Assert.True(Drawing(true));
            Item("完成绘制").PerformClick();
            Assert.Equal(4, ParcelCount);
            Sketch(add, 20, 110, 20, 140, 80, 140);
            Assert.True(Drawing(true));
            Item("删除草图").PerformClick();
            add.OnDblClick();
            Assert.Equal(4, ParcelCount);
            Assert.True(Drawing(false), "the sketch deleted: the sketch commands are grey");
        }

        // The host's toolbar refresh shows the three sketch commands on (or grey).
        private static bool Drawing(bool on) => HostFixture.WaitFor(() => new[] { "删除草图", "完成草图", "完成绘制" }.All(c => Item(c).Enabled == on));

        [Theory]
        [InlineData(DialogResult.Yes, 3)]
        [InlineData(DialogResult.No, 2)]
        public void StopEditingAsksWhetherToSaveAndWritesTheShapefileOnlyOnYes(DialogResult answer, int parcelsOnDisk)
        {
            StartEditing();
            ITool add = Tool("添加要素");
            Sketch(add, 20, 110, 20, 140, 80, 140);
            add.OnDblClick();
            Assert.Equal(3, ParcelCount);
            // The constructor's queued OK is removed, so the first answer the stop item receives
            // is Cancel, which keeps the session open.
            MessageHelper.Answers.Clear();
            MessageHelper.Answers.Enqueue(DialogResult.Cancel);
            Item("结束编辑").PerformClick();
            Assert.Equal(esriEngineEditState.esriEngineStateEditing, Editor.EditState);

            MessageHelper.Answers.Enqueue(answer);
            Item("结束编辑").PerformClick();
            Assert.Equal(esriEngineEditState.esriEngineStateNotEditing, Editor.EditState);
            // The shapefile on disk is read with NetTopologySuite, outside the engine, so only
            // saved edits count: Yes writes the third parcel, No leaves two.
            Assert.Equal(parcelsOnDisk, NetTopologySuite.IO.Esri.Shapefile.ReadAllGeometries(Path.Combine(EditData.Gdb, "TBBG", "DLTBBG.shp")).Length);
        }

        [Fact]
        public void ReshapeReshapesTheSelectedPolygonAndTheSelectedLine()
        {
            StartEditing();
            HostFixture.Form.MapControl.SelectFeature("DLTBBG", "1", false);
            ITool reshape = Tool("修整要素");
            // A spike over the top edge.
            Sketch(reshape, 20, 80, 50, 125, 80, 80);
            // The spike crosses the top edge at x ≈ 33.3 and 66.7 and peaks at y 125. That adds
            // 33.3 × 25 / 2 ≈ 417 m² to parcel 1 (about 10417), while parcel 2 stays at 10000.
            reshape.OnDblClick();
            Assert.InRange(Area(Feature(Parcels, 1).Shape), 10380, 10450);
            Assert.Equal(10000, Area(Feature(Parcels, 2).Shape), 6);

            Pick("线状地物");
            HostFixture.Form.MapControl.SelectFeature("XZDW", "1", false);
            // A detour 20 m north between x 53 and 107.
            Sketch(reshape, 50, 140, 60, 170, 100, 170, 110, 140);
            // The reshaped line must reach the range; the sketch crosses y 150 at x ≈ 53.3 and
            // 106.7.
            reshape.OnDblClick();
            Assert.InRange(((IPolyline)Feature(Lines, 1).Shape).Length, 227, 231);
        }

        [Fact]
        public void CutPolygonSplitsTheParcelALineCrossesAndRecomputesTheAreaOfThePieces()
        {
            StartEditing();
            ITool cut = Tool("分割面");
            cut.OnKeyDown(76, 0);
            // A vertical line at x 150 runs from below to above parcel 2 (x 100 to 200), so the
            // pieces with JCBH JC002 are two halves of about 5000 each.
            Sketch(cut, 150, -10, 150, 110);
            cut.OnDblClick();
            List<IFeature> pieces = Features(Parcels).Where(f => (string)f.get_Value(f.Fields.FindField("JCBH")) == "JC002").ToList();
            Assert.Equal(2, pieces.Count);
            Assert.Equal(3, ParcelCount);
            int area = pieces[0].Fields.FindField("TBMJ");
            // TBMJ on each piece must equal its geometric area rounded to two decimals, and the
            // pieces must add back to the 10000 of the uncut parcel.
            Assert.All(pieces, p => Assert.Equal(Math.Round(Area(p.Shape), 2), (double)p.get_Value(area)));
            Assert.Equal(10000, pieces.Sum(p => (double)p.get_Value(area)), 1);
            Assert.InRange((double)pieces[0].get_Value(area), 4900, 5100);
        }

        // Two parcels added, two edit operations.
        private static void AddTwoParcels()
        {
            ITool add = Tool("添加要素");
            Sketch(add, 20, 110, 20, 140, 80, 140);
            add.OnDblClick();
            Sketch(add, 120, 110, 120, 140, 180, 140);
            add.OnDblClick();
            Assert.Equal(4, ParcelCount);
        }

        [Fact]
        public void UndoTakesBackOneEditOperationPerClick()
        {
            StartEditing();
            AddTwoParcels();
            // One click takes back only the second add, so the count goes from 4 to 3.
            Item("撤销").PerformClick();
            Assert.Equal(3, ParcelCount);
        }

        [Fact]
        public void RedoDoesOneEditOperationAgainPerClick()
        {
            StartEditing();
            AddTwoParcels();
            Item("撤销").PerformClick();
            Item("撤销").PerformClick();
            // Two undos bring the count to 2, and one redo restores the first add: 3.
            Item("重做").PerformClick();
            Assert.Equal(3, ParcelCount);
        }

        [Fact]
        public void ClearSelectionClearsTheMapsSelection()
        {
            StartEditing();
            HostFixture.Form.MapControl.SelectFeature("DLTBBG", "1,2", false);
            Item("清除选择").PerformClick();
            Assert.Equal(0, HostFixture.AxMap.Map.SelectionCount);
        }

        [Fact]
        public void TheSnapCommandTurnsSnappingToVerticesAndEdgesOffAndOn()
        {
            StartEditing();
            ITool add = Tool("添加要素");
            BarCheckItem snap = (BarCheckItem)Item("捕捉");
            Assert.True(snap.Checked);
            // The first click, 1 m from the shared corner (100, 100), snaps onto it, so HasVertex
            // finds the exact corner.
            Sketch(add, 101, 101, 130, 120, 101, 130);
            add.OnDblClick();
            Assert.True(HasVertex(Features(Parcels).Last().Shape, 100, 100));

            snap.PerformClick();
            try
            {
                Assert.False(snap.Checked);
                Sketch(add, 101, 101, 130, 120, 101, 130);
                add.OnDblClick();
                Assert.False(HasVertex(Features(Parcels).Last().Shape, 100, 100));
            }
            finally
            {
                // Snapping is switched back on in finally, so later tests start with it on, as
                // this test expects at its start.
                snap.PerformClick();
            }
            Assert.True(snap.Checked);
        }

        [Fact]
        public void TheTraceCommandMakesTheSketchFollowTheLinesItTouches()
        {
            StartEditing();
            ITool add = Tool("添加要素");
            BarCheckItem trace = (BarCheckItem)Item("追踪");
            // Tracing is a toggle stored on EditorSettingClass.Instance. It is switched off in
            // finally so other tests sketch plain segments.
            trace.PerformClick();
            try
            {
                Assert.True(EditorSettingClass.Instance.IsTraceing);
                // From the left edge of parcel 1 to its top edge: the corner between is traced.
                Sketch(add, 0, 50, 50, 100, 30, 60);
                add.OnDblClick();
                Assert.True(HasVertex(Features(Parcels).Last().Shape, 0, 100));
            }
            finally
            {
                trace.PerformClick();
            }
            Assert.False(EditorSettingClass.Instance.IsTraceing);
        }
    }
}
