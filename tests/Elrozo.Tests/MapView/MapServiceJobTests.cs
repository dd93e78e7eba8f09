/*
 * Exercises UcMapControl services that the host and plug-ins call, and its own mouse handling, on
 * projects built from a single 400 by 400 parcel square. The services covered are reopening the
 * last project, opening a map document, flashing a shape, and the status bar coordinates. For
 * mouse handling, the right button hands over to panning unless an edit session is open, and the
 * middle button pans without changing the tool. Views are set up through MapToolbar.ShowAt, and
 * mouse events are sent at pixels computed by HostFixture.Pixel, so the expected map coordinates
 * follow from those pixel offsets.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using Elrozo.Plugin.MapView;
using Elrozo.PluginServiceInterface;
using Elrozo.Tests.Support;
using KGIS.Framework.Maps;
using Xunit;
using Point = System.Drawing.Point;

namespace Elrozo.Tests.MapView
{
    /// <summary>
    /// The map control's services the host and the plug-ins call, and its own mouse handling.
    /// </summary>
    public class MapServiceJobTests
    {
        /// <summary>
        /// Writes one 400 by 400 square and returns the path of the .shp file, ready for
        /// TestData.Project.
        /// </summary>
        private static string Parcels(string folder)
        {
            return TestData.Shapefile(Path.Combine(folder, "DLTB"), "DLBM:C10",
                new object[] { "POLYGON ((38500000 3000000, 38500000 3000400, 38500400 3000400, 38500400 3000000, 38500000 3000000))", "0101" }) + ".shp";
        }

        private static UcMapControl Map => HostFixture.Form.MapControl;

        /// <summary>
        /// Recomputed on each read, so reading it before and after a drag measures how far the view
        /// moved.
        /// </summary>
        private static IPoint Centre
        {
            get
            {
                IEnvelope extent = HostFixture.AxMap.ActiveView.Extent;
                return new PointClass { X = (extent.XMin + extent.XMax) / 2, Y = (extent.YMin + extent.YMax) / 2 };
            }
        }

        [Fact]
        public void StartingWithoutAProjectReopensTheLastOneOpened()
        {
            string folder = TestData.NewFolder();
            HostFixture.Open(TestData.Project(folder, "last", ("地类图斑", Parcels(folder))));
            Map.CloseProject();
            Assert.Equal(0, HostFixture.AxMap.Map.LayerCount);

            // Called with no file, LoadProject reopens the project last opened, as the layer and
            // project info below show.
            Map.LoadProject();

            Assert.Equal("地类图斑", HostFixture.AxMap.Map.get_Layer(0).Name);
            Assert.Equal(new[] { "last", folder }, new[] { Map.GetProjectInfo().ProjName, Map.GetProjectInfo().ProjDir });
            Assert.Equal(folder, Map.GetFolderPath());
        }

        [Fact]
        public void OpeningAMapDocumentShowsItsLayersAndNamesTheProjectAfterIt()
        {
            string folder = TestData.NewFolder();
            string shp = Parcels(folder);
            string mxd = Path.Combine(folder, "doc.mxd");
            // A map document with a group layer 基础 at level 0 that holds, at level 1, the feature
            // layer 地类图斑 on DLTB in the folder.
            File.WriteAllText(mxd, string.Join("\n", "MAPDOCUMENT\t1", "map\tdoc", "relative\t0",
                "layer\t0\tgroup\t基础\t1\t0\t0\t",
                "layer\t1\tfeature\t地类图斑\t1\t0\t0\t\t" + folder + "\tDLTB\t1\t") + "\n");

            HostFixture.Open(mxd);

            Assert.Equal(mxd, HostFixture.AxMap.DocumentFilename);
            Assert.True(HostFixture.AxMap.Map.get_Layer(0) is IGroupLayer);
            Assert.Equal("地类图斑", Map.GetAllLayerInMap<IFeatureLayer>().Single().Name);
            Assert.Equal("CGCS2000_3_Degree_GK_Zone_38", HostFixture.AxMap.Map.SpatialReference.Name);
            var project = (ProjectInfo)MapsManager.Instance.CurrProjectInfo;
            // The project is named after the document: its file name without the suffix, the
            // suffix ".mxd" and the document's folder.
            Assert.Equal(new[] { "doc", ".mxd", folder }, new[] { project.ProjName, project.ProjSuffix, project.ProjDir });
        }

        [Fact]
        public void FlashShapeDrawsTheShapeInDarkGreenForAWhile()
        {
            string folder = TestData.NewFolder();
            HostFixture.Open(TestData.Project(folder, "flash", ("地类图斑", Parcels(folder))));
            MapToolbar.ShowAt(38500200, 3000200, 1);
            var outline = new PolylineClass { FromPoint = new PointClass { X = 38500100, Y = 3000300 }, ToPoint = new PointClass { X = 38500300, Y = 3000300 } };
            // The middle of the line, converted to screen coordinates because CopyFromScreen reads
            // the screen, not the control.
            Point screen = HostFixture.AxMap.PointToScreen(HostFixture.Pixel(38500200, 3000300));
            Color seen = Color.Empty;
            // The watcher samples that one screen pixel every 20 ms, at most 30 times (about 600
            // ms), while FlashShape runs on this thread. It stops as soon as it sees the dark
            // green RGB(0, 105, 0).
            var watcher = new Thread(() =>
            {
                using (var pixel = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(pixel))
                    for (int i = 0; i < 30 && seen.ToArgb() != Color.FromArgb(0, 105, 0).ToArgb(); i++)
                    {
                        Thread.Sleep(20);
                        g.CopyFromScreen(screen, Point.Empty, new Size(1, 1));
                        seen = pixel.GetPixel(0, 0);
                    }
            });
            watcher.Start();

            Map.FlashShape((IMapControlDefault)Map.Hook, outline, 3, 300);

            // Joining before the assertion ensures the last sample has been taken.
            watcher.Join();
            Assert.Equal(Color.FromArgb(0, 105, 0).ToArgb(), seen.ToArgb());
        }

        [Fact]
        public void TheStatusBarShowsTheMapCoordinatesUnderTheMouse()
        {
            string folder = TestData.NewFolder();
            HostFixture.Open(TestData.Project(folder, "status", ("地类图斑", Parcels(folder))));
            MapToolbar.ShowAt(38500200, 3000200, 1);

            MapToolbar.Mouse("OnMouseMove", MouseButtons.None, HostFixture.Pixel(38500123, 3000321));

            StatusStrip status = HostFixture.Form.Controls.OfType<StatusStrip>().Single();
            // Coordinates are shown to three decimals, followed by the map's unit.
            Assert.Equal("X:38500123.000   Y:3000321.000   Unit esriMeters", status.Items[0].Text);
        }

        [Fact]
        public void TheRightButtonSwitchesToPanningUnlessAToolIsEditing()
        {
            EditData.OpenProject();
            MapToolbar.ShowAt(38500100, 3000050, 1);
            var tool = new ControlsMapIdentifyToolClass();
            tool.OnCreate(HostFixture.AxMap.Object);
            HostFixture.AxMap.CurrentTool = tool;
            var editor = new EngineEditorClass();
            Point p = HostFixture.Pixel(38500100, 3000050);
            try
            {
                // Inside an edit session a right click leaves the identify tool in place.
                MapToolbar.Click("开始编辑");
                Assert.Equal(esriEngineEditState.esriEngineStateEditing, editor.EditState);
                MapToolbar.Mouse("OnMouseDown", MouseButtons.Right, p);
                MapToolbar.Mouse("OnMouseUp", MouseButtons.Right, p);
                Assert.Same(tool, HostFixture.AxMap.CurrentTool);

                // Once editing stops, the same right click replaces the tool with the pan tool.
                editor.StopEditing(false);
                MapToolbar.Mouse("OnMouseDown", MouseButtons.Right, p);
                MapToolbar.Mouse("OnMouseUp", MouseButtons.Right, p);
                Assert.IsType<ControlsMapPanToolClass>(HostFixture.AxMap.CurrentTool);

                // Dragging with the pan tool moves the map with the mouse.
                IPoint before = Centre;
                // A drag of 30 pixels right and 20 down moves the centre 30 map units left and 20
                // up. At this scale a pixel is one map unit, and screen Y grows downwards while
                // map Y grows upwards.
                MapToolbar.Drag(MouseButtons.Left, p, new Point(p.X + 30, p.Y + 20));
                Assert.Equal(before.X - 30, Centre.X, 6);
                Assert.Equal(before.Y + 20, Centre.Y, 6);
            }
            finally
            {
                // Stops any edit session and drops the tool so the next test starts from a plain
                // map.
                if (editor.EditState == esriEngineEditState.esriEngineStateEditing)
                    editor.StopEditing(false);
                HostFixture.AxMap.CurrentTool = null;
            }
        }

        [Fact]
        public void TheMiddleButtonPansAndLeavesTheCurrentTool()
        {
            string folder = TestData.NewFolder();
            HostFixture.Open(TestData.Project(folder, "pan", ("地类图斑", Parcels(folder))));
            MapToolbar.ShowAt(38500200, 3000200, 1);
            Point p = HostFixture.Pixel(38500200, 3000200);
            IPoint before = Centre;

            // Dragging 40 pixels left and 10 down moves the centre 40 units right and 10 up.
            MapToolbar.Drag(MouseButtons.Middle, p, new Point(p.X - 40, p.Y + 10));

            Assert.Equal(before.X + 40, Centre.X, 6);
            Assert.Equal(before.Y + 10, Centre.Y, 6);
            // No tool was set before, and the middle-button pan does not set one.
            Assert.Null(HostFixture.AxMap.CurrentTool);
        }
    }
}
