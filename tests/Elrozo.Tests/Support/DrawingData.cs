using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;

namespace Elrozo.Tests.Support
{
    /// <summary>
    /// The drawing and extraction tools' data, opened as a project and shown whole (x, y in metres
    /// from 38500000, 3000000): in 变更范围成果.gdb (dataset TBBG) the change parcels DLTBBG
    /// (0-100 and 100-200 by 0-100), the line XZDW (y 150) and the self-reported change parcels
    /// BHTB (自主变更图斑, 0-150 by 400-450, two sharing a JCBH); in 基础数据.gdb the base parcels
    /// JC_DLTB (地类图斑, 0-100 and 100-200 by 200-300) and the monitoring parcel JCTB.
    /// </summary>
    internal static class DrawingData
    {
        public const double X0 = 38500000, Y0 = 3000000;

        public static void OpenProject()
        {
            string folder = TestData.NewFolder();
            string gdb = Path.Combine(folder, "变更范围成果.gdb"), baseGdb = Path.Combine(folder, "基础数据.gdb");
            TestData.Shapefile(Path.Combine(gdb, "TBBG", "DLTBBG"), "OBJECTID:N DLBM:C10 DLMC:C20 TBMJ:F SJLY:C2 JCBH:C20",
                new object[] { Box(0, 0, 100, 100), 1, "0101", "水田", 10000.0, "1", "JC001" },
                new object[] { Box(100, 0, 200, 100), 2, "0301", "乔木林地", 10000.0, "2", "JC002" });
            TestData.Shapefile(Path.Combine(gdb, "TBBG", "XZDW"), "OBJECTID:N DLBM:C10",
                new object[] { Line(0, 150, 200, 150), 1, "1003" });
            TestData.Shapefile(Path.Combine(gdb, "TBBG", "BHTB"), "OBJECTID:N XZQDM:C6 DLBM:C10 SJLY:C2 SFWY:C2 JCBH:C20",
                new object[] { Box(0, 400, 50, 450), 1, "360102", "0101", "2", "1", "360102DF00001" },
                new object[] { Box(50, 400, 100, 450), 2, "360102", "0101", "2", "1", "360102DF00001" },
                new object[] { Box(100, 400, 150, 450), 3, "360102", "0301", "2", "1", "360102DF00002" });
            TestData.Shapefile(Path.Combine(baseGdb, "JC_DLTB"), "DLBM:C10 DLMC:C20 ZLDWDM:C19 TBMJ:F",
                new object[] { Box(0, 200, 100, 300), "0101", "水田", "360102001001", 1.0 },
                new object[] { Box(100, 200, 200, 300), "0301", "乔木林地", "360102001001", 1.0 });
            TestData.Shapefile(Path.Combine(baseGdb, "JCTB"), "JCBH:C20",
                new object[] { Box(0, 200, 200, 300), "JC100" });
            HostFixture.Open(TestData.Project(folder, "drawing",
                ("变更图斑", Path.Combine(gdb, "DLTBBG")), ("线状地物", Path.Combine(gdb, "XZDW")), ("自主变更图斑", Path.Combine(gdb, "BHTB")),
                ("地类图斑", Path.Combine(baseGdb, "JC_DLTB")), ("监测图斑", Path.Combine(baseGdb, "JCTB"))));
            Item("全图").PerformClick();
            Application.DoEvents();
        }

        public static string Box(double x1, double y1, double x2, double y2) =>
            string.Format("POLYGON (({0} {1}, {0} {3}, {2} {3}, {2} {1}, {0} {1}))", X0 + x1, Y0 + y1, X0 + x2, Y0 + y2);

        public static string Line(double x1, double y1, double x2, double y2) =>
            string.Format("LINESTRING ({0} {1}, {2} {3})", X0 + x1, Y0 + y1, X0 + x2, Y0 + y2);

        /// <summary>
        /// The toolbar item of the host's main window with that caption (Menus.xml's Name).
        /// </summary>
        public static BarItem Item(string caption)
        {
            return Descendants(HostFixture.Form.MapControl).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                .Select(i => (i.Tag as LinkPersistInfo)?.Item).First(i => i != null && i.Caption == caption);
        }

        /// <summary>
        /// Clicks the toolbar item as a user does and gives its command (a tool becomes the map's
        /// current tool).
        /// </summary>
        public static T Click<T>(string caption)
        {
            BarItem item = Item(caption);
            item.PerformClick();
            Application.DoEvents();
            return (T)item.Tag;
        }

        /// <summary>
        /// Starts editing from the toolbar and makes the layer of that class the target layer.
        /// </summary>
        public static IFeatureLayer StartEditing(string targetClass)
        {
            Click<object>("开始编辑");
            IFeatureLayer layer = HostFixture.Form.MapControl.GetFeatureLayerByName(targetClass);
            new EngineEditorClass().SetTargetLayer(layer, 0);
            return layer;
        }

        /// <summary>
        /// What the tests leave: no current tool, no edit session, no selection.
        /// </summary>
        public static void Reset()
        {
            HostFixture.AxMap.CurrentTool = null;
            var editor = new EngineEditorClass();
            if (editor.EditState == esriEngineEditState.esriEngineStateEditing)
                editor.StopEditing(false);
            HostFixture.AxMap.Map.ClearSelection();
        }

        public static List<IFeature> Features(IFeatureLayer layer)
        {
            var features = new List<IFeature>();
            IFeatureCursor cursor = layer.FeatureClass.Search(null, false);
            for (IFeature f = cursor.NextFeature(); f != null; f = cursor.NextFeature())
                features.Add(f);
            return features;
        }

        public static object Value(IFeature feature, string field) => feature.get_Value(feature.Fields.FindField(field));

        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in Descendants(child))
                    yield return inner;
            }
        }
    }
}
