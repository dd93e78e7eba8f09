using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elrozo.PluginServiceInterface;
using NetTopologySuite.IO;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

namespace Elrozo.Tests.Support
{
    /// <summary>
    /// Data the tests make: shapefiles (alone, or as classes of a *.gdb folder) and projects.
    /// </summary>
    internal static class TestData
    {
        // CGCS2000 3-degree Gauss-Kruger zone 38, the coordinate system of the tests' data.
        public const string Cgcs2000Zone38 = "PROJCS[\"CGCS2000_3_Degree_GK_Zone_38\",GEOGCS[\"GCS_China_Geodetic_Coordinate_System_2000\",DATUM[\"D_China_2000\",SPHEROID[\"CGCS2000\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Gauss_Kruger\"],PARAMETER[\"False_Easting\",38500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",114.0],PARAMETER[\"Scale_Factor\",1.0],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "elrozo-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Writes path.shp (.shx, .dbf, .prj) with the fields "NAME:C20 TBMJ:F BSM:N" (C text,
        /// N integer, L long integer, F double); each row is a WKT geometry followed by the field
        /// values.
        /// </summary>
        public static string Shapefile(string path, string fields, params object[][] rows)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var dbf = fields.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(f =>
            {
                string[] p = f.Split(':');
                switch (p[1][0])
                {
                    case 'C': return (DbfField)new DbfCharacterField(p[0], int.Parse(p[1].Substring(1)));
                    case 'N': return new DbfNumericInt32Field(p[0]);
                    case 'L': return new DbfNumericInt64Field(p[0]);
                    default: return new DbfFloatField(p[0]);
                }
            }).ToArray();
            var reader = new WKTReader();
            var geometries = rows.Select(r => reader.Read((string)r[0])).ToList();
            var options = new ShapefileWriterOptions(NetTopologySuite.IO.Esri.Shapefile.GetShapeType(geometries[0]), dbf) { Projection = Cgcs2000Zone38, Encoding = System.Text.Encoding.UTF8 };
            using (var writer = NetTopologySuite.IO.Esri.Shapefile.OpenWrite(path.EndsWith(".shp") ? path : path + ".shp", options))
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    writer.Geometry = geometries[i];
                    for (int f = 0; f < dbf.Length; f++)
                        dbf[f].Value = rows[i][f + 1];
                    writer.Write();
                }
            }
            return path;
        }

        /// <summary>
        /// A project in folder: the map document lists the given layers (name and shapefile path,
        /// the last entry drawn at the bottom), its base64 goes into the project file name.KBG.
        /// </summary>
        public static string Project(string folder, string name, params (string layer, string shp)[] layers)
        {
            var info = new ProjectInfo
            {
                ProjName = name,
                ProjSuffix = ".KBG",
                ProjDir = folder,
                TempData = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(MapDocument(name, layers)))
            };
            info.Save();
            return Path.Combine(folder, name + ".KBG");
        }

        /// <summary>
        /// The text of a map document that lists the given layers.
        /// </summary>
        public static string MapDocument(string name, params (string layer, string shp)[] layers)
        {
            var lines = new List<string> { "MAPDOCUMENT\t1", "map\t" + name, "relative\t0", "sr\t" + Cgcs2000Zone38 };
            foreach (var (layer, shp) in layers)
                lines.Add(string.Join("\t", "layer", "0", "feature", layer, "1", "0", "0", "", Path.GetDirectoryName(shp), Path.GetFileNameWithoutExtension(shp), "1", ""));
            return string.Join("\n", lines) + "\n";
        }
    }
}
