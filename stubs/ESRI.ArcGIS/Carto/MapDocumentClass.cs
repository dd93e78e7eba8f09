// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the map document
// (.mxd) and the layer file (.lyr), in a small text format of the stand-in's own (UTF-8, one
// record a line, fields separated by tabs; tabs and line breaks inside a field become spaces):
//
//   MAPDOCUMENT <tab> 1                 first line of a map document
//   LAYERFILE <tab> 1                   first line of a layer file (its first layer is the layer)
//   map <tab> name
//   relative <tab> 0|1                  paths relative to the document's folder
//   sr <tab> WKT                        the map's coordinate system (left out when unknown)
//   extent <tab> xmin <tab> ymin <tab> xmax <tab> ymax
//   layer <tab> depth <tab> kind <tab> name <tab> visible 0|1 <tab> minimum scale <tab> maximum
//         scale <tab> description, then for the kinds:
//     group                              members follow with depth + 1
//     feature <tab> workspace <tab> class <tab> selectable 0|1 <tab> definition expression
//     raster <tab> folder <tab> file
//
// Feature classes are opened through the workspace factories (a path ending in .gdb is a file
// geodatabase, any other folder a shapefile workspace); a layer whose data cannot be opened stays
// in the map without data and keeps its source. Layers of other kinds are not written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class MapDocumentClass : IMapDocument
    {
        private string path;
        private IMap map;

        public IPageLayout PageLayout { get; private set; }
        public bool UsesRelativePaths { get; private set; }
        public IMap get_Map(int mapIndex) => mapIndex == 0 ? map : throw new ArgumentOutOfRangeException(nameof(mapIndex));
        public bool get_IsPresent(string sDocument) => File.Exists(sDocument);
        public bool get_IsReadOnly(string sDocument) => File.Exists(sDocument) && (File.GetAttributes(sDocument) & FileAttributes.ReadOnly) != 0;
        public bool get_IsPasswordProtected(string sDocument) => false;

        public void Open(string sDocument, string bsPassword)
        {
            string[] lines = File.ReadAllLines(sDocument, Encoding.UTF8);
            if (lines.Length == 0 || !lines[0].StartsWith(MapDocumentFormat.DocumentHeader))
                throw new InvalidDataException("not a map document: " + sDocument);
            map = MapDocumentFormat.ReadMap(lines, Path.GetDirectoryName(Path.GetFullPath(sDocument)), out bool relative);
            UsesRelativePaths = relative;
            path = sDocument;
            PageLayout = new PageLayoutClass();
        }

        public void ReplaceContents(IMxdContents pObject) => map = pObject as IMap ?? throw new ArgumentException("only a map can be the contents");

        // The view shown; a map given here is the document's map from now on.
        public void SetActiveView(IActiveView ActiveView)
        {
            if (ActiveView is IMap m)
                map = m;
        }

        public void Save(bool bUseRelativePaths, bool bCreateThumnbail)
        {
            UsesRelativePaths = bUseRelativePaths;
            string text = MapDocumentFormat.WriteMap(map, Path.GetDirectoryName(Path.GetFullPath(path)), bUseRelativePaths);
            // Opened without truncating first, so a hidden document can be written too.
            using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
            {
                fs.SetLength(0);
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                fs.Write(bytes, 0, bytes.Length);
            }
        }

        public void Close()
        {
            path = null;
            map = null;
            PageLayout = null;
        }
    }

    public class PageLayoutClass : IPageLayout
    {
    }

    internal static class MapDocumentFormat
    {
        internal const string DocumentHeader = "MAPDOCUMENT", LayerFileHeader = "LAYERFILE";
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        internal static bool IsMapDocument(string file)
        {
            if (!File.Exists(file))
                return false;
            using (StreamReader reader = new StreamReader(file, Encoding.UTF8))
                return (reader.ReadLine() ?? "").StartsWith(DocumentHeader);
        }

        internal static IMap ReadMap(string[] lines, string folder, out bool relative)
        {
            MapClass map = new MapClass();
            IEnvelope extent = null;
            relative = false;
            foreach (string[] f in lines.Skip(1).Select(l => l.Split('\t')))
            {
                switch (f[0])
                {
                    case "map": map.Name = f[1]; break;
                    case "relative": relative = f[1] == "1"; break;
                    case "sr": map.SpatialReference = GeometryBridge.SpatialReferenceFromWkt(f[1]); break;
                    case "extent": extent = new EnvelopeClass { XMin = Num(f[1]), YMin = Num(f[2]), XMax = Num(f[3]), YMax = Num(f[4]) }; break;
                }
            }
            List<ILayer> layers = ReadLayers(lines, folder);
            for (int i = layers.Count - 1; i >= 0; i--)
                map.AddLayer(layers[i]);
            if (extent != null)
            {
                extent.SpatialReference = map.SpatialReference;
                map.Extent = extent;
            }
            return map;
        }

        internal static string WriteMap(IMap map, string folder, bool relative)
        {
            StringBuilder sb = new StringBuilder();
            Line(sb, DocumentHeader, "1");
            Line(sb, "map", map.Name);
            Line(sb, "relative", relative ? "1" : "0");
            if (MapHelper.IsKnown(map.SpatialReference))
                Line(sb, "sr", GeometryBridge.WktOf(map.SpatialReference));
            if (map is MapClass m && m.HasExtent)
            {
                IEnvelope e = m.Extent;
                Line(sb, "extent", Str(e.XMin), Str(e.YMin), Str(e.XMax), Str(e.YMax));
            }
            for (int i = 0; i < map.LayerCount; i++)
                WriteLayer(sb, map.get_Layer(i), 0, relative ? folder : null);
            return sb.ToString();
        }

        internal static ILayer ReadLayerFile(string file)
        {
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            if (lines.Length == 0 || !lines[0].StartsWith(LayerFileHeader))
                throw new InvalidDataException("not a layer file: " + file);
            return ReadLayers(lines, Path.GetDirectoryName(Path.GetFullPath(file))).FirstOrDefault();
        }

        private static void WriteLayer(StringBuilder sb, ILayer layer, int depth, string folder)
        {
            List<string> f = new List<string> { "layer", depth.ToString(Invariant), null, layer.Name, layer.Visible ? "1" : "0",
                Str(layer.MinimumScale), Str(layer.MaximumScale), (layer as ILayerGeneralProperties)?.LayerDescription };
            if (layer is FeatureLayerClass feature)
            {
                IDataset dataset = feature.FeatureClass as IDataset;
                f[2] = "feature";
                f.AddRange(new[] { Rel(dataset?.Workspace?.PathName ?? feature.SourceWorkspace, folder), dataset?.Name ?? feature.SourceName,
                    feature.Selectable ? "1" : "0", feature.DefinitionExpression });
            }
            else if (layer is RasterLayerClass raster && raster.SourceName != null)
            {
                f[2] = "raster";
                f.AddRange(new[] { Rel(raster.SourceFolder, folder), raster.SourceName });
            }
            else if (layer is GroupLayerClass)
                f[2] = "group";
            else
                return;
            Line(sb, f.ToArray());
            if (layer is GroupLayerClass group)
                for (int i = 0; i < group.Count; i++)
                    WriteLayer(sb, group.get_Layer(i), depth + 1, folder);
        }

        // Layer records, nested by depth; the top-level layers are returned in drawing-list order.
        private static List<ILayer> ReadLayers(string[] lines, string folder)
        {
            List<ILayer> top = new List<ILayer>();
            List<IGroupLayer> groups = new List<IGroupLayer>();
            foreach (string[] f in lines.Select(l => l.Split('\t')).Where(f => f[0] == "layer" && f.Length >= 8))
            {
                int depth = int.Parse(f[1], Invariant);
                ILayer layer = MakeLayer(f, folder);
                if (layer == null || depth > groups.Count)
                    continue;
                groups.RemoveRange(depth, groups.Count - depth);
                layer.Name = f[3];
                layer.Visible = f[4] == "1";
                layer.MinimumScale = Num(f[5]);
                layer.MaximumScale = Num(f[6]);
                if (layer is ILayerGeneralProperties properties)
                    properties.LayerDescription = f[7];
                if (depth == 0)
                    top.Add(layer);
                else
                    groups[depth - 1].Add(layer);
                if (layer is IGroupLayer group)
                    groups.Add(group);
            }
            return top;
        }

        private static ILayer MakeLayer(string[] f, string folder)
        {
            switch (f[2])
            {
                case "group":
                    return new GroupLayerClass();
                case "feature":
                    FeatureLayerClass feature = new FeatureLayerClass { SourceWorkspace = Abs(f[8], folder), SourceName = f[9], Selectable = f[10] == "1" };
                    feature.DefinitionExpression = f.Length > 11 && f[11] != "" ? f[11] : null;
                    try
                    {
                        IWorkspaceFactory factory = feature.SourceWorkspace.TrimEnd('\\', '/').EndsWith(".gdb", StringComparison.OrdinalIgnoreCase)
                            ? new FileGDBWorkspaceFactoryClass() : (IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
                        feature.FeatureClass = ((IFeatureWorkspace)factory.OpenFromFile(feature.SourceWorkspace, 0)).OpenFeatureClass(feature.SourceName);
                    }
                    catch (Exception)
                    {
                        feature.FeatureClass = null;
                    }
                    return feature;
                case "raster":
                    RasterLayerClass raster = new RasterLayerClass { SourceFolder = Abs(f[8], folder), SourceName = f[9] };
                    try
                    {
                        IRasterWorkspace workspace = (IRasterWorkspace)new RasterWorkspaceFactoryClass().OpenFromFile(raster.SourceFolder, 0);
                        raster.CreateFromRaster(workspace.OpenRasterDataset(raster.SourceName).CreateDefaultRaster());
                    }
                    catch (Exception)
                    {
                    }
                    return raster;
                default:
                    return null;
            }
        }

        private static string Rel(string file, string folder)
        {
            if (folder == null || file == null)
                return file;
            string prefix = folder.TrimEnd('\\', '/');
            return file.StartsWith(prefix + "\\") || file.StartsWith(prefix + "/") ? file.Substring(prefix.Length + 1) : file;
        }

        private static string Abs(string file, string folder) => string.IsNullOrEmpty(file) || Path.IsPathRooted(file) ? file : Path.Combine(folder, file);

        private static void Line(StringBuilder sb, params string[] fields)
        {
            sb.Append(string.Join("\t", fields.Select(s => (s ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ')))).Append('\n');
        }

        private static string Str(double d) => d.ToString("R", Invariant);
        private static double Num(string s) => double.Parse(s, Invariant);
    }
}
