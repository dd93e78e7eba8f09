using System.IO;

namespace Elrozo.Tests.Support
{
    /// <summary>
    /// The editing data: a change-area geodatabase (变更范围成果.gdb, dataset TBBG) with the change
    /// parcels DLTBBG (polygons) and the linear features XZDW (lines), opened as a project.
    /// </summary>
    internal static class EditData
    {
        public static string Gdb { get; private set; }

        public static string OpenProject()
        {
            string folder = TestData.NewFolder();
            Gdb = Path.Combine(folder, "变更范围成果.gdb");
            TestData.Shapefile(Path.Combine(Gdb, "TBBG", "DLTBBG"), "OBJECTID:N DLBM:C10 DLMC:C20 TBMJ:F SJLY:C2 JCBH:C20",
                new object[] { "POLYGON ((38500000 3000000, 38500000 3000100, 38500100 3000100, 38500100 3000000, 38500000 3000000))", 1, "0101", "水田", 10000.0, "1", "JC001" },
                new object[] { "POLYGON ((38500100 3000000, 38500100 3000100, 38500200 3000100, 38500200 3000000, 38500100 3000000))", 2, "0301", "乔木林地", 10000.0, "2", "JC002" });
            TestData.Shapefile(Path.Combine(Gdb, "TBBG", "XZDW"), "OBJECTID:N DLBM:C10",
                new object[] { "LINESTRING (38500000 3000150, 38500200 3000150)", 1, "1003" });
            string project = TestData.Project(folder, "edit", ("变更图斑", Path.Combine(Gdb, "DLTBBG")), ("线状地物", Path.Combine(Gdb, "XZDW")));
            HostFixture.Open(project);
            return project;
        }
    }
}
