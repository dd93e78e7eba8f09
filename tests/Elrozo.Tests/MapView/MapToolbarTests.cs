using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Elrozo.Plugin.MapView;
using Elrozo.Plugin.MapView.Commands;
using Elrozo.Tests.Support;
using Xunit;

namespace Elrozo.Tests.MapView
{
    /// <summary>
    /// The map toolbar's commands and tools, clicked on the toolbars the host built from Menus.xml.
    /// </summary>
    public class MapToolbarTests
    {
        /// <summary>
        /// Two 1 km² parcels (OIDs 0 and 1) 1 km apart, and a road 500 m north of them.
        /// </summary>
        private static void OpenProject()
        {
            // Both parcel squares are 1000 m on a side: one spans x 38500000 to 38501000, the
            // other x 38502000 to 38503000, and both span y 3000000 to 3001000.
            string folder = TestData.NewFolder();
            TestData.Shapefile(Path.Combine(folder, "DLTB"), "DLBM:C10",
                new object[] { "POLYGON ((38500000 3000000, 38500000 3001000, 38501000 3001000, 38501000 3000000, 38500000 3000000))", "0101" },
                new object[] { "POLYGON ((38502000 3000000, 38502000 3001000, 38503000 3001000, 38503000 3000000, 38502000 3000000))", "0301" });
            // The road runs along y 3001500 across the whole width of the two parcels.
            TestData.Shapefile(Path.Combine(folder, "XZDW"), "DLBM:C10",
                new object[] { "LINESTRING (38500000 3001500, 38503000 3001500)", "1003" });
            HostFixture.Open(TestData.Project(folder, "toolbar", ("地类图斑", Path.Combine(folder, "DLTB.shp")), ("线状地物", Path.Combine(folder, "XZDW.shp"))));
        }

        /// <summary>
        /// Takes absolute map coordinates, unlike the origin-relative helpers in the other tests.
        /// </summary>
        private static System.Drawing.Point At(double x, double y) => HostFixture.Pixel(x, y);

        [Fact]
        public void ClearGraphicsDeletesEveryElementAndEndsTheCurrentTool()
        {
            OpenProject();
            // Centres the view on (38501500, 3002000) at 4 m a pixel, so the red line drawn next
            // crosses the centre pixel.
            MapToolbar.ShowAt(38501500, 3002000, 4);
            var red = new SimpleLineSymbolClass { Color = new RgbColorClass { Red = 255 }, Width = 3 };
            var line = new PolylineClass { FromPoint = new PointClass { X = 38500000, Y = 3002000 }, ToPoint = new PointClass { X = 38503000, Y = 3002000 } };
            HostFixture.AxMap.ActiveView.GraphicsContainer.AddElement(new LineElementClass { Geometry = line, Symbol = red }, 0);
            // The centre pixel is confirmed red first, so the later "not red" check proves the
            // element was removed.
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), MapToolbar.ColorAt(38501500, 3002000).ToArgb());
            // A pan tool is made current so the test can see the clear command end it.
            HostFixture.AxMap.CurrentTool = new ControlsMapPanToolClass();

            MapToolbar.Click("清除图形");

            Assert.NotEqual(System.Drawing.Color.Red.ToArgb(), MapToolbar.ColorAt(38501500, 3002000).ToArgb());
            Assert.Null(HostFixture.AxMap.CurrentTool);
        }

        [Fact]
        public void FullExtentShowsAllLayersAtTheViewsShapeWithAFifthMore()
        {
            OpenProject();
            // Zooming right in to 0.1 m a pixel first makes the full-extent change visible. The
            // view's aspect ratio is taken from this extent.
            MapToolbar.ShowAt(38500100, 3000100, 0.1);
            IEnvelope before = HostFixture.AxMap.ActiveView.Extent;
            double aspect = before.Width / before.Height;

            MapToolbar.Click("全图");

            // The layers cover 3000 x 1500 m around (38501500, 3000750).
            IEnvelope extent = HostFixture.AxMap.ActiveView.Extent;
            Assert.Equal(38501500, (extent.XMin + extent.XMax) / 2, 3);
            Assert.Equal(3000750, (extent.YMin + extent.YMax) / 2, 3);
            // The layers span x 38500000 to 38503000 (3000 m) and y 3000000 to 3001500 (1500 m).
            // With aspect 1.5, max(3000, 2250) gives 3000 and the width is 3600. With aspect 2.5
            // the height governs: 1500 × 2.5 = 3750, so the width is 4500.
            Assert.Equal(1.2 * Math.Max(3000, 1500 * aspect), extent.Width, 3);
        }

        /// <summary>
        /// Stands in for the attribute panel (WPF): the identify tool hands it its results.
        /// </summary>
        public class AttributePanel
        {
            /// <summary>
            /// Holds the features the tool last reported, keyed by layer caption. It is null after
            /// ClearData.
            /// </summary>
            public Dictionary<string, List<IFeature>> Result;

            public void ShowPanel()
            {
            }

            public void Identify(Dictionary<string, List<IFeature>> result) => Result = result;

            public void ClearData() => Result = null;
        }

        [Fact]
        public void IdentifyGroupsTheFeaturesUnderARectangleOrAClickByLayer()
        {
            OpenProject();
            MapToolbar.ShowAt(38501500, 3000500, 4);
            var tool = new ControlsIdentifyToolClass();
            tool.OnCreate(HostFixture.AxMap.Object);
            var panel = new AttributePanel();
            MapToolbar.SetField(tool, "frmAttr", panel);
            try
            {
                // What a click on the toolbar's tool does.
                HostFixture.Form.MapControl.SetCurrentTool(tool);

                // A rectangle over the first parcel's north-east corner and the road.
                MapToolbar.Drag(MouseButtons.Left, At(38500900, 3001600), At(38501100, 3000900));
                // Ordering by "is the road layer" puts false first, so the check does not depend
                // on the dictionary's key order.
                Assert.Equal(new[] { "地类图斑", "线状地物" }, panel.Result.Keys.OrderBy(k => k == "线状地物"));
                Assert.Equal(0, panel.Result["地类图斑"].Single().OID);
                Assert.Single(panel.Result["线状地物"]);

                // A click (no rectangle) asks at the point.
                MapToolbar.Drag(MouseButtons.Left, At(38502500, 3000500), At(38502500, 3000500));
                Assert.Equal(1, panel.Result.Single().Value.Single().OID);

                // A click a pixel off the road finds the road.
                MapToolbar.Drag(MouseButtons.Left, At(38501500, 3001504), At(38501500, 3001504));
                Assert.Equal("线状地物", panel.Result.Single().Key);
            }
            finally
            {
                HostFixture.AxMap.CurrentTool = null;
            }
        }

        /// <summary>
        /// Stands in for the measuring window (WPF): the tool writes its results into its texts.
        /// </summary>
        public class MeasurementWindow
        {
            public class TextBlock
            {
                public string Text { get; set; }
            }

            /// <summary>
            /// The tool writes its formatted length here.
            /// </summary>
            public TextBlock Txt_Length { get; } = new TextBlock();
            /// <summary>
            /// The tool writes its formatted area here.
            /// </summary>
            public TextBlock Txt_SumArea { get; } = new TextBlock();

            public void Close()
            {
            }
        }

        /// <summary>
        /// The measuring tool made current as the toolbar does it, its window standing in, in a
        /// mode (0 length, 1 area, 2 picked features) as the window's buttons set it, at 4 m a pixel.
        /// </summary>
        private static void Measure(int mode, Action<MeasurementWindow> job)
        {
            OpenProject();
            MapToolbar.ShowAt(38501500, 3000500, 4);
            // The tool is created and hooked by hand so its window field can be replaced before it
            // runs.
            var tool = new MeasurementToolClass();
            tool.OnCreate(HostFixture.AxMap.Object);
            var window = new MeasurementWindow();
            MapToolbar.SetField(tool, "main", window);
            try
            {
                HostFixture.Form.MapControl.SetCurrentTool(tool);
                // Sets the mode as the window's buttons would: 0 for length, 1 for area, 2 for
                // picked features.
                tool.ActionUpdate(mode);
                job(window);
            }
            finally
            {
                HostFixture.AxMap.CurrentTool = null;
            }
        }

        [Fact]
        public void MeasureLengthAddsTheClickedSegmentsAndTheOneToTheMouseInKilometres()
        {
            Measure(0, window =>
            {
                MapToolbar.Mouse("OnMouseDown", MouseButtons.Left, At(38500000, 3000000));
                MapToolbar.Mouse("OnMouseMove", MouseButtons.None, At(38501200, 3000000));
                // The first click plus the 1200 m to the pointer reads as 1.2 km.
                Assert.Equal("1.2千米", window.Txt_Length.Text);
                MapToolbar.Mouse("OnMouseDown", MouseButtons.Left, At(38501200, 3000000));
                MapToolbar.Mouse("OnMouseMove", MouseButtons.None, At(38501200, 3000800));
                // 1200 m clicked plus 800 m to the pointer makes 2000 m, shown as 2 km.
                Assert.Equal("2千米", window.Txt_Length.Text);
            });
        }

        [Fact]
        public void MeasureAreaShowsSquareKilometresAboveAMillionSquareMetres()
        {
            Measure(1, window =>
            {
                MapToolbar.Mouse("OnMouseDown", MouseButtons.Left, At(38500000, 3000000));
                MapToolbar.Mouse("OnMouseDown", MouseButtons.Left, At(38502000, 3000000));
                MapToolbar.Mouse("OnMouseDown", MouseButtons.Left, At(38502000, 3001000));
                MapToolbar.Mouse("OnMouseMove", MouseButtons.None, At(38500000, 3001000));
                // The three clicks and the pointer outline a 2000 × 1000 m rectangle of 2,000,000
                // m². Above a million square metres the area shows in square kilometres.
                Assert.Equal("2平方千米", window.Txt_SumArea.Text);
                MapToolbar.Mouse("OnMouseMove", MouseButtons.None, At(38501500, 3000500));
                // With the pointer at (1500, 500) from the origin, the shoelace sum over (0,0),
                // (2000,0), (2000,1000), (1500,500) gives 1,500,000, halved to 750,000 m². Below a
                // million that shows as 75 hectares.
                Assert.Equal("75公顷", window.Txt_SumArea.Text);
            });
        }

        [Fact]
        public void MeasurePickedFeaturesSumsTheAreasOfTheTopLayersFeaturesUnderTheRectangle()
        {
            Measure(2, window =>
            {
                // The rectangle reaches into both parcels, and each parcel is 1,000,000 m², so the
                // sum is 2 km².
                MapToolbar.Drag(MouseButtons.Left, At(38500500, 3001600), At(38502500, 3000500));
                Assert.Equal("2平方千米", window.Txt_SumArea.Text);

                // A double click before picking takes no feature out of the sum.
                foreach (string e in new[] { "OnMouseDown", "OnMouseUp", "OnMouseDown", "OnMouseDoubleClick", "OnMouseUp" })
                    MapToolbar.Mouse(e, MouseButtons.Left, At(38501500, 3000500));
                MapToolbar.Drag(MouseButtons.Left, At(38500500, 3001600), At(38502500, 3000500));
                Assert.Equal("2平方千米", window.Txt_SumArea.Text);
            });
        }
        [Fact]
        public void TheScaleListSetsThePickedOrTypedScaleAndFollowsZooming()
        {
            OpenProject();
            // The scale box is a ComboBox hosted as the first child of the toolbar link's control.
            var box = (ComboBox)((ToolStripControlHost)MapToolbar.Link("比例尺")).Control.Controls[0];

            box.SelectedIndex = box.Items.IndexOf("1:5000");
            Assert.Equal(5000, HostFixture.AxMap.MapScale, 6);

            MapToolbar.ShowAt(38501500, 3000500, 1);
            // The box shows the rounded scale with invariant thousands separators, for example
            // 12345.6 as "1:12,346".
            Assert.Equal("1:" + Math.Round(HostFixture.AxMap.MapScale).ToString("#,0", CultureInfo.InvariantCulture), box.Text);

            // After zooming, the scale picked before can be picked again.
            box.SelectedIndex = box.Items.IndexOf("1:5000");
            Assert.Equal(5000, HostFixture.AxMap.MapScale, 6);

            // A scale in the box is applied when the box loses focus.
            box.Text = "1:2,000";
            // Invokes the protected OnLeave, raising Leave as losing focus would.
            typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
            Assert.Equal(2000, HostFixture.AxMap.MapScale, 6);
        }

        [Fact]
        public void TheSnappingTogglesSetAndClearTheirTypeAndAreEnabledOnlyWhileEditing()
        {
            // Pairs each toggle's caption with the snapping type bit it controls.
            var toggles = new Dictionary<string, esriSnappingType>
            {
                { "边捕捉", esriSnappingType.esriSnappingTypeEdge }, { "端点捕捉", esriSnappingType.esriSnappingTypeEndpoint },
                { "交点捕捉", esriSnappingType.esriSnappingTypeIntersection }, { "中点捕捉", esriSnappingType.esriSnappingTypeMidpoint },
                { "点捕捉", esriSnappingType.esriSnappingTypePoint }, { "切点捕捉", esriSnappingType.esriSnappingTypeTangent },
                { "节点捕捉", esriSnappingType.esriSnappingTypeVertex }
            };
            // The extension with this UID, taken from the hook's extension manager, serves as the
            // snapping environment whose SnappingType flags the toggles change.
            var snapping = (ISnappingEnvironment)((IHookHelper2)HostFixture.Hook()).ExtensionManager.FindExtension(new ESRI.ArcGIS.esriSystem.UIDClass { Value = "{E07B4C52-C894-4558-B8D4-D4050018D1DA}" });
            UcMapControl map = HostFixture.Form.MapControl;
            EditData.OpenProject();
            map.RefreshToolState(null);
            // Before editing starts, every toggle must be disabled.
            Assert.All(toggles.Keys, caption => Assert.False(MapToolbar.Item(caption).Enabled));

            MapToolbar.Click("开始编辑");
            try
            {
                map.RefreshToolState(null);
                foreach (var toggle in toggles)
                {
                    var item = (BarCheckItem)MapToolbar.Item(toggle.Key);
                    Assert.True(item.Enabled, toggle.Key);
                    // Records this bit and all other bits before the click, so the test can show a
                    // click flips only its own bit.
                    bool wasOn = (snapping.SnappingType & toggle.Value) != 0;
                    esriSnappingType others = snapping.SnappingType & ~toggle.Value;
                    Assert.Equal(wasOn, item.Checked);

                    MapToolbar.Click(toggle.Key);
                    Assert.Equal(!wasOn, (snapping.SnappingType & toggle.Value) != 0);
                    Assert.Equal(others, snapping.SnappingType & ~toggle.Value);
                    Assert.Equal(!wasOn, item.Checked);

                    // The second click restores the bit, which leaves the environment's flags as
                    // the test found them.
                    MapToolbar.Click(toggle.Key);
                    Assert.Equal(wasOn, (snapping.SnappingType & toggle.Value) != 0);
                }
            }
            finally
            {
                // Ends the session without saving and refreshes the tool state, so the toggles are
                // disabled again for later tests.
                new EngineEditorClass().StopEditing(false);
                map.RefreshToolState(null);
            }
        }
    }
}
