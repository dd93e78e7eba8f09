/*
 * Drives each command of the layer tree's context menu through LayerMenu, with the node named by
 * layer (or null for the map as a whole), against a project of two shapefile layers built afresh
 * by OpenProject. Answers to message boxes and to the open-data dialog are queued beforehand, and
 * each queue is consumed in the order the command asks. The assertions then read the map's layers,
 * their Selectable and scale settings, the view extent, or the rows left on disk. Tests that queue
 * answers clear the message queue in a finally block so leftovers never reach the next test.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Elrozo.Plugin.MapView;
using Elrozo.Plugin.MapView.Commands;
using Elrozo.Tests.Support;
using KGIS.Framework.AE.ExtensionMethod;
using KGIS.Framework.OpenData.Control;
using KGIS.Framework.Utils.ExtensionMethod;
using KGIS.Framework.Utils.Helper;
using Xunit;

namespace Elrozo.Tests.MapView
{
    /// <summary>
    /// The layer tree's context menu: each command run on the node the user selected.
    /// </summary>
    public class LayerMenuTests
    {
        /// <summary>
        /// A 100 by 100 map-unit square, used as the first parcel, in the geodatabase class and,
        /// through the world file, as the footprint of the raster.
        /// </summary>
        private const string Square = "POLYGON ((38500000 3000000, 38500000 3000100, 38500100 3000100, 38500100 3000000, 38500000 3000000))";

        private static UcMapControl Map => HostFixture.Form.MapControl;

        private static IMap FocusMap => HostFixture.AxMap.Map;

        /// <summary>
        /// A project of the shapefiles DLTB (layer 地类图斑, or as named; its second parcel 100 km east
        /// of the first) and XZDW (layer 线状地物, beside that parcel).
        /// </summary>
        private static string OpenProject(string parcels = "地类图斑")
        {
            string folder = TestData.NewFolder();
            // Each parcel row gives values in field order; the SJLY values "1" and "2" are what
            // the clear-data test later tells apart.
            TestData.Shapefile(Path.Combine(folder, "DLTB"), "DLBM:C10 TBMJ:F SJLY:C2",
                new object[] { Square, "0101", 0.0, "1" },
                new object[] { "POLYGON ((38600000 3000000, 38600000 3000100, 38600100 3000100, 38600100 3000000, 38600000 3000000))", "0301", 0.0, "2" });
            TestData.Shapefile(Path.Combine(folder, "XZDW"), "DLBM:C10",
                new object[] { "LINESTRING (38600000 3000150, 38600500 3000150)", "1003" });
            // The parcels layer takes the given name, so the clear-data test can open the same
            // data under another layer name.
            HostFixture.Open(TestData.Project(folder, "menu", (parcels, Path.Combine(folder, "DLTB.shp")), ("线状地物", Path.Combine(folder, "XZDW.shp"))));
            return folder;
        }

        private static IFeatureLayer Layer(string name) => Map.GetFeatureLayerByLayerName(name);

        /// <summary>
        /// Ordinal sorting makes the expected arrays independent of map order; Latin names come
        /// before the CJK ones.
        /// </summary>
        private static string[] LayerNames() => Map.GetAllLayerInMap<ILayer>().Select(l => l.Name).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();

        /// <summary>
        /// Clears anything left from an earlier command before queuing, so the first box of the
        /// next command gets the first answer given here.
        /// </summary>
        private static void Answer(params DialogResult[] answers)
        {
            MessageHelper.Answers.Clear();
            foreach (DialogResult answer in answers)
                MessageHelper.Answers.Enqueue(answer);
            // One more keeps the notices that follow from showing a box.
            MessageHelper.Answers.Enqueue(DialogResult.OK);
        }

        [Fact]
        public void AddDataAddsShapefilesGeodatabaseClassesRastersLayerFilesAndTilePackages()
        {
            string folder = OpenProject();
            string data = TestData.NewFolder();
            TestData.Shapefile(Path.Combine(data, "JZD"), "JZDH:C10", new object[] { "POINT (38500050 3000050)", "J1" });
            string gdb = Path.Combine(data, "成果.gdb");
            TestData.Shapefile(Path.Combine(gdb, "TBBG", "DLTBBG"), "OBJECTID:N DLBM:C10", new object[] { Square, 1, "0101" });
            using (var image = new Bitmap(10, 10))
                image.Save(Path.Combine(data, "影像.png"));
            // An ESRI world file: 10-unit pixels, no rotation, Y decreasing downwards, and the
            // upper-left pixel centred at (38500005, 3000095). So the 10 by 10 image covers
            // 38500000–38500100 by 3000000–3000100, the same ground as Square.
            File.WriteAllText(Path.Combine(data, "影像.pgw"), "10\n0\n0\n-10\n38500005\n3000095\n");
            File.WriteAllText(Path.Combine(data, "影像.prj"), TestData.Cgcs2000Zone38);
            // A layer file that points at the XZDW shapefile in the project folder and names the
            // layer 道路.
            File.WriteAllText(Path.Combine(data, "道路.lyr"), "LAYERFILE\t1\nlayer\t0\tfeature\t道路\t1\t0\t0\t\t" + folder + "\tXZDW\t1\t\n");
            // A tile package that gives only an extent; it shows up in the map as the layer named
            // "area".
            File.WriteAllText(Path.Combine(data, "Area.KOTiles"), "EXTENT 38500000 3000000 38500100 3000100\n");

            // One dialog answer selects all five sources at once, so a single click adds them all.
            OpenDataDialog.Answers.Enqueue(new[] { Path.Combine(data, "JZD.shp"), Path.Combine(gdb, "TBBG", "DLTBBG"), Path.Combine(data, "影像.png"), Path.Combine(data, "道路.lyr"), Path.Combine(data, "Area.KOTiles") });
            LayerMenu.Click<CmdAddLayer>(null);

            Assert.Equal(new[] { "DLTBBG", "JZD", "area", "地类图斑", "影像.png", "线状地物", "道路" }, LayerNames());
            // The layer from the geodatabase is backed by its class with the one row written
            // above.
            Assert.Equal(1, ((IFeatureLayer)Map.GetAllLayerInMap<ILayer>().Single(l => l.Name == "DLTBBG")).FeatureClass.FeatureCount(null));
        }

        [Fact]
        public void AnEmptyMapGetsTheFirstLayerAddedAndTakesItsCoordinateSystem()
        {
            // Closing the project leaves a map with no layers and so no coordinate system of its
            // own.
            Map.CloseProject();
            Assert.Equal(0, FocusMap.LayerCount);
            string data = TestData.NewFolder();
            TestData.Shapefile(Path.Combine(data, "DLTB"), "DLBM:C10", new object[] { Square, "0101" });

            OpenDataDialog.Answers.Enqueue(new[] { Path.Combine(data, "DLTB.shp") });
            LayerMenu.Click<CmdAddLayer>(null);

            Assert.Equal(new[] { "DLTB" }, LayerNames());
            // The map now has the coordinate system of the first layer added.
            Assert.Equal("CGCS2000_3_Degree_GK_Zone_38", FocusMap.SpatialReference.Name);
        }

        [Fact]
        public void ALayerInAnotherCoordinateSystemIsAddedOnlyWhenTheUserAgrees()
        {
            OpenProject();
            string data = TestData.NewFolder();
            TestData.Shapefile(Path.Combine(data, "WGS"), "NAME:C10", new object[] { "POINT (114 27)", "a" });
            // The .prj makes this layer geographic WGS 84, unlike the projected system of the
            // project.
            File.WriteAllText(Path.Combine(data, "WGS.prj"), "GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]");
            try
            {
                // No to the coordinate-system question: the layer must not be added, as the next
                // two assertions check.
                Answer(DialogResult.No);
                OpenDataDialog.Answers.Enqueue(new[] { Path.Combine(data, "WGS.shp") });
                LayerMenu.Click<CmdAddLayer>(null);
                Assert.Contains("图层坐标系与工程坐标系不一致，是否继续添加？", MessageHelper.Shown);
                Assert.Equal(new[] { "地类图斑", "线状地物" }, LayerNames());

                // With Yes the same file is added and sorts first among the names.
                Answer(DialogResult.Yes);
                OpenDataDialog.Answers.Enqueue(new[] { Path.Combine(data, "WGS.shp") });
                LayerMenu.Click<CmdAddLayer>(null);
                Assert.Equal(new[] { "WGS", "地类图斑", "线状地物" }, LayerNames());
            }
            finally
            {
                // Clears the queue so an answer the commands did not use never reaches a later
                // test.
                MessageHelper.Answers.Clear();
            }
        }

        [Fact]
        public void RemoveLayerTakesTheLayerOutOfTheMapWhenTheUserConfirms()
        {
            OpenProject();
            try
            {
                // No to the removal question leaves both layers in place.
                Answer(DialogResult.No);
                LayerMenu.Click<CmdRemoveLayer>("线状地物");
                Assert.Equal(new[] { "地类图斑", "线状地物" }, LayerNames());
                Answer(DialogResult.Yes);
                LayerMenu.Click<CmdRemoveLayer>("线状地物");
                Assert.Equal(new[] { "地类图斑" }, LayerNames());
                // The tree's first root node loses the child for the removed layer too, not only
                // the map.
                Assert.Equal(new[] { "地类图斑" }, LayerMenu.Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
            finally
            {
                MessageHelper.Answers.Clear();
            }
        }

        [Fact]
        public void ZoomToLayerShowsTheWholeLayer()
        {
            OpenProject();
            LayerMenu.Click<CmdZoomToLayer>("线状地物");
            IEnvelope extent = HostFixture.AxMap.ActiveView.Extent;
            // The line runs from 38600000 to 38600500 at Y 3000150, so the view is centred on
            // (38600250, 3000150). It is exactly 500 wide, the line's length, with no margin
            // added.
            Assert.Equal(38600250, (extent.XMin + extent.XMax) / 2, 3);
            Assert.Equal(3000150, (extent.YMin + extent.YMax) / 2, 3);
            Assert.Equal(500, extent.Width, 3);
        }

        [Fact]
        public void ClearScaleRangeDrawsTheLayerAtEveryScale()
        {
            OpenProject();
            // A minimum scale of 10 means the layer is drawn only at scales larger than 1:10. At
            // the project's scale the layer is therefore out of range, leaving one visible feature
            // layer.
            Layer("线状地物").MinimumScale = 10;
            Layer("线状地物").MaximumScale = 5;
            Assert.Single(Map.GetAllVisibleLayerInMap<IFeatureLayer>());
            // Clearing sets both scale limits to 0, after which both feature layers count as
            // visible.
            LayerMenu.Click<LayerScaleThresholdsCommand>("线状地物");
            Assert.Equal(0, Layer("线状地物").MinimumScale);
            Assert.Equal(0, Layer("线状地物").MaximumScale);
            Assert.Equal(2, Map.GetAllVisibleLayerInMap<IFeatureLayer>().Count);
        }

        [Fact]
        public void LayerSelectableTurnsTheLayersSelectabilityOffAndOnAndItsCaptionSaysWhatIsNext()
        {
            OpenProject();
            // The caption names what the next click will do, so a selectable layer offers to make
            // it unselectable.
            Assert.Equal("图层不可选", LayerMenu.Item<LayerSelectableCommand>("地类图斑").Text);
            LayerMenu.Click<LayerSelectableCommand>("地类图斑");
            Assert.False(Layer("地类图斑").Selectable);
            Assert.True(Layer("线状地物").Selectable);
            // The next layer's own state decides what the click does.
            Assert.Equal("图层不可选", LayerMenu.Item<LayerSelectableCommand>("线状地物").Text);
            LayerMenu.Click<LayerSelectableCommand>("线状地物");
            Assert.False(Layer("线状地物").Selectable);
            Assert.Equal("图层可选", LayerMenu.Item<LayerSelectableCommand>("地类图斑").Text);
            LayerMenu.Click<LayerSelectableCommand>("地类图斑");
            Assert.True(Layer("地类图斑").Selectable);
        }

        [Fact]
        public void OnlyThisLayerSelectableLeavesTheLayerTheOnlySelectableOneThenTheOnlyUnselectableOne()
        {
            OpenProject();
            // The first click leaves only this layer selectable; a second click on the same layer
            // inverts that, leaving it as the only unselectable one.
            LayerMenu.Click<LayerSelectableOnlyOneCommand>("地类图斑");
            Assert.True(Layer("地类图斑").Selectable);
            Assert.False(Layer("线状地物").Selectable);
            LayerMenu.Click<LayerSelectableOnlyOneCommand>("地类图斑");
            Assert.False(Layer("地类图斑").Selectable);
            Assert.True(Layer("线状地物").Selectable);
        }

        [Fact]
        public void AllLayersSelectableTurnsEveryLayerOffThenOn()
        {
            OpenProject();
            // With no node (null) the command acts on every layer in the map; its caption then
            // offers the opposite setting.
            LayerMenu.Click<AllLayerSelectableCommand>(null);
            Assert.All(Map.GetAllLayerInMap<IFeatureLayer>(), l => Assert.False(l.Selectable));
            Assert.Equal("设置所有图层可选", LayerMenu.Item<AllLayerSelectableCommand>(null).Text);
            LayerMenu.Click<AllLayerSelectableCommand>(null);
            Assert.All(Map.GetAllLayerInMap<IFeatureLayer>(), l => Assert.True(l.Selectable));
        }

        [Fact]
        public void ClearLayerDataDeletesAllRowsOrOnlyThoseOfTheLayersSource()
        {
            string folder = OpenProject("自主变更图斑");
            try
            {
                // Yes confirms the clear; the extra OK that Answer queues covers the success
                // notice that follows.
                Answer(DialogResult.Yes);
                LayerMenu.Click<ClearFeatureCmd>("自主变更图斑");
                Answer(DialogResult.Yes);
                LayerMenu.Click<ClearFeatureCmd>("线状地物");
            }
            finally
            {
                MessageHelper.Answers.Clear();
            }
            Assert.Contains("图层数据清除成功。", MessageHelper.Shown);
            // 自主变更图斑 loses its rows of source 2 only, the other layer all its rows; on disk too.
            var workspace = (IFeatureWorkspace)new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
            IFeatureClass parcels = workspace.OpenFeatureClass("DLTB");
            Assert.Equal(1, parcels.FeatureCount(null));
            // The surviving parcel is the one with source "1", now at object ID 0.
            Assert.Equal("1", parcels.GetFeature(0).get_Value(parcels.FindField("SJLY")));
            Assert.Equal(0, workspace.OpenFeatureClass("XZDW").FeatureCount(null));
            // The open layer sees the emptied class as well.
            Assert.Equal(0, Layer("线状地物").FeatureClass.FeatureCount(null));
        }

        [Fact]
        public void EllipsoidAreaIsOfferedForAFeatureLayerAndIsTheAreaOnTheEllipsoid()
        {
            OpenProject();
            // The command is enabled for a feature layer node.
            Assert.True(LayerMenu.Item<ClaculationMJCmd>("地类图斑").Enabled);
            // Its view (WPF, which does not run here) writes each feature's ellipsoidal area, to two
            // decimals, into the *MJ field picked: 100 km from the zone's central meridian a square
            // of 100 m by 100 m on the map is smaller on the ellipsoid.
            IFeatureClass parcels = Layer("地类图斑").FeatureClass;
            // The first parcel's ellipsoidal area rounds to exactly 10000.00; the second, equal on
            // the map, comes out at 9997.53 to two decimals.
            Assert.Equal(10000.0, parcels.GetFeature(0).ShapeCopy.GetEllipseArea().ToDouble(2));
            Assert.Equal(9997.53, parcels.GetFeature(1).ShapeCopy.GetEllipseArea().ToDouble(2), 2);
        }
    }
}
