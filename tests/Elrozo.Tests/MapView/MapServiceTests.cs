/*
 * Calls the IMapService members of UcMapControl on a project of two shapefile layers, 地类图斑 on DLTB
 * and Roads on XZDW. The members covered are layer lookups and lists, feature selection with zoom,
 * zooming to a geometry, and saving, closing and reloading. MapWithProject builds and opens a new
 * project for each test and returns the control, so no state carries over between tests.
 */
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using Elrozo.Plugin.MapView;
using Elrozo.Tests.Support;
using Xunit;

namespace Elrozo.Tests.MapView
{
    /// <summary>
    /// The map control's services (IMapService and UcMapControl) on a project of shapefiles.
    /// </summary>
    public class MapServiceTests
    {
        private static UcMapControl MapWithProject(out string projectFile)
        {
            string folder = TestData.NewFolder();
            // Parcels 0 and 1 lie side by side at Y 3000000–3000100; parcel 2 lies apart at
            // 38500400–38500500 by 3000200–3000300. The road line runs across at Y 3000150.
            TestData.Shapefile(Path.Combine(folder, "DLTB"), "DLBM:C10 TBMJ:F",
                new object[] { "POLYGON ((38500000 3000000, 38500000 3000100, 38500100 3000100, 38500100 3000000, 38500000 3000000))", "0101", 10000.0 },
                new object[] { "POLYGON ((38500200 3000000, 38500200 3000100, 38500300 3000100, 38500300 3000000, 38500200 3000000))", "0301", 10000.0 },
                new object[] { "POLYGON ((38500400 3000200, 38500400 3000300, 38500500 3000300, 38500500 3000200, 38500400 3000200))", "203", 10000.0 });
            TestData.Shapefile(Path.Combine(folder, "XZDW"), "DLBM:C10",
                new object[] { "LINESTRING (38500000 3000150, 38500500 3000150)", "1003" });
            projectFile = TestData.Project(folder, "services", ("地类图斑", Path.Combine(folder, "DLTB.shp")), ("Roads", Path.Combine(folder, "XZDW.shp")));
            HostFixture.Open(projectFile);
            return HostFixture.Form.MapControl;
        }

        [Fact]
        public void LayerLookupsAndLists()
        {
            UcMapControl map = MapWithProject(out _);
            // Lookup by name matches the class name ignoring case, so "dltb" finds the layer 地类图斑;
            // lookup by layer name also ignores case, as "ROADS" shows.
            Assert.Equal("地类图斑", map.GetFeatureLayerByName("dltb").Name);
            Assert.Equal("Roads", map.GetFeatureLayerByLayerName("ROADS").Name);
            Assert.Equal("XZDW", ((ESRI.ArcGIS.Geodatabase.IDataset)map.GetFeatureClassByName("XZDW")).Name);
            Assert.Equal(2, map.GetAllLayerInMap<IFeatureLayer>().Count);

            IFeatureLayer roads = map.GetFeatureLayerByLayerName("ROADS");
            roads.Visible = false;
            Assert.Equal(new[] { "地类图斑" }, map.GetAllVisibleLayerInMap<IFeatureLayer>().Select(l => l.Name));
            roads.Visible = true;
            // A layer drawn only at scales larger than 1:10 is out of range at the project's scale.
            roads.MinimumScale = 10;
            // With MinimumScale 10 the layer is out of range at the project's scale, so one
            // visible layer remains.
            Assert.Single(map.GetAllVisibleLayerInMap<IFeatureLayer>());
        }

        [Fact]
        public void SelectFeatureZoomsToTheFeaturesAndClearFeatureSelectionEndsIt()
        {
            UcMapControl map = MapWithProject(out _);
            IMapControlDefault control = (IMapControlDefault)map.Hook;
            // The IDs are a comma-separated list of object IDs; true zooms the view to the
            // selected features.
            map.SelectFeature("DLTB", "0,1", true);
            Assert.Equal(2, control.Map.SelectionCount);
            IEnvelope extent = control.ActiveView.Extent;
            Assert.True(extent.XMin <= 38500000 && extent.XMax >= 38500300, "the view shows both features");
            // The view stops short of parcel 2 plus a margin, so it was fitted to the two selected
            // parcels, not the whole layer.
            Assert.True(extent.XMax < 38500500 + 200, "the view is around the two features");

            // With a layer name only that layer's selection is cleared; without one, every
            // selection is cleared.
            map.ClearFeatureSelection(control, "DLTB");
            Assert.Equal(0, control.Map.SelectionCount);
            // The layer's display name is accepted as well as the class name.
            map.SelectFeature("地类图斑", "2", false);
            Assert.Equal(1, control.Map.SelectionCount);
            map.ClearFeatureSelection(control);
            Assert.Equal(0, control.Map.SelectionCount);
        }

        [Fact]
        public void ZoomShowsTheGeometryWithHalfItsSizeAround()
        {
            UcMapControl map = MapWithProject(out _);
            // The line spans 100 by 60 around (38500050, 3000030), so half its size on each side
            // gives 200 by 120. The view's aspect ratio can only widen one of the two, hence the
            // either-or check.
            var line = new PolylineClass { FromPoint = new PointClass { X = 38500000, Y = 3000000 }, ToPoint = new PointClass { X = 38500100, Y = 3000060 } };
            map.Zoom(line);
            IEnvelope extent = ((IMapControlDefault)map.Hook).ActiveView.Extent;
            Assert.Equal(38500050, (extent.XMin + extent.XMax) / 2, 3);
            Assert.Equal(3000030, (extent.YMin + extent.YMax) / 2, 3);
            Assert.True(extent.Width >= 200 - 1e-6 && extent.Height >= 120 - 1e-6);
            Assert.True(extent.Width <= 200 + 1e-6 || extent.Height <= 120 + 1e-6, "one side is exactly twice the geometry's");
        }

        [Fact]
        public void SaveCloseAndLoadProjectBringBackLayersAndExtent()
        {
            UcMapControl map = MapWithProject(out string projectFile);
            IMapControlDefault control = (IMapControlDefault)map.Hook;
            // Zooming to a point near parcel 2 gives an extent that differs from the project's, so
            // the reload is seen to restore the saved one.
            map.Zoom(new PointClass { X = 38500450, Y = 3000250 });
            IEnvelope saved = control.ActiveView.Extent;
            map.SaveProject();

            map.CloseProject();
            Assert.Equal(0, control.Map.LayerCount);

            map.LoadProject(projectFile);
            // OrderBy on a bool puts false before true, placing Roads last whatever order the
            // layers load in.
            Assert.Equal(new[] { "地类图斑", "Roads" }, map.GetAllLayerInMap<ILayer>().Select(l => l.Name).OrderBy(n => n == "Roads"));
            IEnvelope extent = control.ActiveView.Extent;
            Assert.Equal((saved.XMin + saved.XMax) / 2, (extent.XMin + extent.XMax) / 2, 3);
            Assert.Equal(saved.Width, extent.Width, 3);
        }
    }
}
