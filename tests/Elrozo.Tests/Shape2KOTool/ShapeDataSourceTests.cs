/*
 * Reads a sample shapefile through SHPDataSource. Open loads the field list, extent, spatial
 * reference and record count. Records then come back as DataRows with typed DBF values, a 1-based
 * OBJECTID and the geometry as WKT in SHAPE. Each reading test calls Close when it is done.
 * CopySample copies chosen parts of the sample into a fresh temporary folder, so tests can drop or
 * alter files without touching the shipped sample. The last tests build renderers, turn them into
 * JSON with AdvancedDrawimgInfoManager and check that AdvancedDrawingInfo reads the JSON back and
 * writes the same text again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Elrozo.Mobile.Shape2KOTool;
using Elrozo.Mobile.Shape2KOTool.KoDataBase;
using Elrozo.Mobile.Shape2KOTool.XSDClass;
using Elrozo.Tests.Support;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Xunit;

namespace Elrozo.Tests.Shape2KOTool
{
    /// <summary>
    /// parcels.shp: three WGS 84 polygons with fields NAME (C), CODE (N), AREA (N with decimals),
    /// DAY (D) and OK (L). Record 1 is a square with a hole plus a second square (20.5 20 to
    /// 25.5 25); records 1 and 3 share NAME "A".
    /// </summary>
    public class ShapeDataSourceTests
    {
        internal static SHPDataSource OpenSample(string shp = null)
        {
            // Without a path, the sample shipped in the test output's Shape2KOTool folder is
            // opened.
            var source = new SHPDataSource { DataSourcePath = shp ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shape2KOTool", "parcels.shp") };
            source.Open();
            return source;
        }

        static string CopySample(params string[] extensions)
        {
            // A GUID-named folder per call keeps the copies of different tests apart.
            string dir = Path.Combine(Path.GetTempPath(), "shape2ko-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string ext in extensions)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shape2KOTool", "parcels" + ext), Path.Combine(dir, "parcels" + ext));
            }
            // The .shp path is returned even when no .shp was copied. A call with no extensions
            // therefore yields just an empty folder.
            return Path.Combine(dir, "parcels.shp");
        }

        [Fact]
        public void Open_ReadsFieldsExtentCoordinateSystemAndRecords()
        {
            var source = OpenSample();
            Assert.Equal(new[] { "NAME", "CODE", "AREA", "DAY", "OK" }, source.Fields.Select(f => f.FieldName));
            Assert.Equal(new[] { eFieldType.shpText, eFieldType.shpNumeric, eFieldType.shpNumeric, eFieldType.shpDate, eFieldType.shpBoolean }, source.Fields.Select(f => f.FieldType).ToArray());
            // The extent is given as XMin, YMin, XMax, YMax.
            Assert.Equal(new[] { 0d, 0d, 41d, 25d }, new[] { source.Extent.XMin, source.Extent.YMin, source.Extent.XMax, source.Extent.YMax });
            Assert.Equal("GCS_WGS_1984", source.SpatialReference.Name);
            Assert.Equal(3, source.RecordCount);

            DataTable table = source.GetAllRecord();
            // OBJECTID numbers the records from 1.
            Assert.Equal(new object[] { 1, 2, 3 }, table.Rows.Cast<DataRow>().Select(r => r["OBJECTID"]));
            // The second record is the plain square from 30 0 to 35 5.
            Assert.Equal("MULTIPOLYGON (((30 0,30 5,35 5,35 0,30 0)))", table.Rows[1]["SHAPE"]);
            source.Close();

            // An upper-case extension finds the .dbf and .prj beside the shapes all the same (the
            // shapes are there under both cases, as a disk that ignores case shows them).
            string upper = Path.Combine(Path.GetDirectoryName(CopySample()), "PARCELS.SHP");
            // Copies the sample's files under the case given, with the shapes file under both
            // ".SHP" and ".shp".
            foreach (string ext in new[] { ".SHP", ".shp", ".shx", ".dbf", ".prj" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shape2KOTool", "parcels" + ext.ToLowerInvariant()), Path.ChangeExtension(upper, ext));
            source = OpenSample(upper);
            Assert.Equal("GCS_WGS_1984", source.SpatialReference.Name);
            Assert.Equal(3, source.GetAllRecord().Rows.Count);
            source.Close();
        }

        [Fact]
        public void Open_WithoutDbf_Throws()
        {
            var e = Assert.Throws<FileNotFoundException>(() => OpenSample(CopySample(".shp", ".shx")));
            // The exception's message is the fixed text "DBF文件不存在".
            Assert.Equal("DBF文件不存在", e.Message);
        }

        [Fact]
        public void GetNextRecord_RightAfterOpen_GivesTypedDbfValues()
        {
            var source = OpenSample();
            DataRow row = source.GetNextRecord();
            Assert.Equal("A", row["NAME"]);
            // CODE comes back as an int, AREA as a double, DAY as a DateTime and OK as a bool, not
            // as DBF text.
            Assert.Equal(7, row["CODE"]);
            Assert.Equal(1.5, row["AREA"]);
            Assert.Equal(new DateTime(2020, 1, 2), row["DAY"]);
            Assert.Equal(true, row["OK"]);
            Assert.Equal(1, row["OBJECTID"]);
            source.Close();

            // Where the culture writes a decimal comma the numbers read as the file writes them,
            // and an integer field wider than ten digits holds values beyond Int32.
            string wide = TestData.Shapefile(Path.Combine(TestData.NewFolder(), "wide.shp"), "AREA:F BIG:L",
                new object[] { "POLYGON ((0 0, 0 1, 1 1, 1 0, 0 0))", 1.5, 3000000000L });
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 1.5 as "1,5", so a reader that parsed with the current culture would
            // not read the file's "1.5" as 1.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, OpenSample().GetNextRecord()["AREA"]);
                // 3,000,000,000 exceeds Int32.MaxValue (2,147,483,647), so it must come back as a
                // long.
                Assert.Equal(3000000000L, OpenSample(wide).GetNextRecord()["BIG"]);
            }
            finally
            {
                // The thread's culture is restored so later tests on the same thread are
                // unaffected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Distinct_CountsTheValuesOfTheFirstAndOfALaterField()
        {
            var source = OpenSample();
            // Records 1 and 3 share NAME "A", so "A" counts 2 and "B" counts 1.
            Assert.Equal(new Dictionary<string, int> { { "A", 2 }, { "B", 1 } }, source.Distinct("NAME"));
            // Numeric values become string keys, each counted once.
            Assert.Equal(new Dictionary<string, int> { { "7", 1 }, { "8", 1 }, { "9", 1 } }, source.Distinct("CODE"));
            source.Close();
        }

        [Fact]
        public void GetAllRecord_StopsAtTheHeaderRecordCount()
        {
            // Without the trailing end-of-file byte the last record is still read.
            string shp = CopySample(".shp", ".shx", ".dbf");
            string dbf = Path.ChangeExtension(shp, ".dbf");
            byte[] bytes = File.ReadAllBytes(dbf);
            // Confirms the file really ends in the 0x1A byte before cutting it off.
            Assert.Equal(0x1A, bytes[bytes.Length - 1]);
            File.WriteAllBytes(dbf, bytes.Take(bytes.Length - 1).ToArray());
            var source = OpenSample(shp);
            Assert.Equal(3, source.GetAllRecord().Rows.Count);
            source.Close();

            // A shapefile with no records gives no rows.
            string empty = Path.Combine(Path.GetDirectoryName(shp), "empty.shp");
            // Disposing the writer straight away leaves a valid polygon shapefile with a NAME
            // field and no records.
            var options = new ShapefileWriterOptions(ShapeType.Polygon);
            options.AddCharacterField("NAME", 10);
            Shapefile.OpenWrite(empty, options).Dispose();
            source = OpenSample(empty);
            Assert.Empty(source.GetAllRecord().Rows);
            source.Close();
        }

        [Fact]
        public void ShapeText_MakesEachOuterRingAPolygonWithInvariantNumbers()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var source = OpenSample();
                // The first polygon keeps its hole as a second ring, and the separate square
                // becomes its own polygon. Numbers such as 20.5 keep a dot under de-DE.
                Assert.Equal("MULTIPOLYGON (((0 0,0 10,10 10,10 0,0 0),(2 2,4 2,4 4,2 4,2 2)),((20.5 20,20.5 25,25.5 25,25.5 20,20.5 20)))",
                    source.GetNextRecord()["SHAPE"]);
                source.Close();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        static UniqueValueRenderer TwoClassRenderer()
        {
            // Two classes on NAME, "A" in red and "B" in green, with colours given as four
            // components.
            var renderer = new UniqueValueRenderer { Field1 = "NAME" };
            renderer.UniqueValueInfos.Add(new UniqueValueInfo { Value = "A", Label = "A", Symbol = new SFSymbol { Color = new[] { 255, 0, 0, 255 } } });
            renderer.UniqueValueInfos.Add(new UniqueValueInfo { Value = "B", Label = "B", Symbol = new SFSymbol { Color = new[] { 0, 255, 0, 255 } } });
            return renderer;
        }

        [Fact]
        public void GetRenderer_SimpleAndUniqueValue_ReadBackFromJson()
        {
            var manager = new AdvancedDrawimgInfoManager();
            // The default renderer is paired with a labeling expression, which must survive the
            // round trip.
            string json = manager.GetRenderer(Renderer.GetDefault(), new LabelingInfo { LabelExpression = "[NAME]" });
            var simple = AdvancedDrawingInfo.FromJson(json);
            var symbol = (CIMPolygonSymbol)((CIMSymbolReference)((SimpleRenderer)simple.DrawingInfo.Renderer).Symbol).Symbol;
            // The colour is read from the fill in symbol layer 1 of the polygon symbol.
            Assert.Equal(new[] { 240, 248, 255, 255 }, ((CIMSolidPattern)((CIMFill)symbol.SymbolLayers[1]).Pattern).Color);
            Assert.Equal("[NAME]", simple.DrawingInfo.LabelingInfo.Single().LabelExpression);
            // Writing the parsed object back must give exactly the JSON it was read from.
            Assert.Equal(json, simple.ToJson());

            json = manager.GetRenderer(TwoClassRenderer(), null);
            var unique = (UniqueValueRenderer)AdvancedDrawingInfo.FromJson(json).DrawingInfo.Renderer;
            Assert.Equal("NAME", unique.Field1);
            Assert.Equal(new[] { "A", "B" }, unique.UniqueValueInfos.Select(i => i.Value));
            // The second class's symbol is written as a reference by name, "Symbol_3", rather than
            // inline.
            Assert.Equal("Symbol_3", ((CIMSymbolReference)unique.UniqueValueInfos[1].Symbol).SymbolName);
            Assert.Equal(json, AdvancedDrawingInfo.FromJson(json).ToJson());
        }

        [Fact]
        public void FromJson_ReadsBackLineMarkerHatchAndMarkerLineSymbols()
        {
            var manager = new AdvancedDrawimgInfoManager();
            // Each symbol kind goes through its own simple renderer, and its JSON must survive a
            // read and write unchanged.
            foreach (Symbol symbol in new Symbol[] { new SLSymbol { Width = 2 }, new SMarkerSymbol(), new LineFSymbol(), new MarkLSymbol() })
            {
                string json = manager.GetRenderer(new SimpleRenderer { Symbol = symbol }, null);
                Assert.Equal(json, AdvancedDrawingInfo.FromJson(json).ToJson());
            }
        }
    }
}
