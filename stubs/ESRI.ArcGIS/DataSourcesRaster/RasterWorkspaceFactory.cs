// Stand-in for ArcGIS Engine (ESRI.ArcGIS.DataSourcesRaster), written for this project: the raster
// workspace factory (new RasterWorkspaceFactory()), the workspace of a folder of images, its raster
// datasets and their default rasters. They only hold the image file, its coordinate system (a .prj
// beside it) and the extent its world file gives (none without one).
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class RasterWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => Directory.Exists(fileName.Replace('\\', '/'))
            ? new RasterWorkspace(fileName.TrimEnd('/', '\\')) : throw new COMException("The workspace does not exist: " + fileName);
    }

    public class RasterWorkspaceFactory : RasterWorkspaceFactoryClass
    {
    }

    internal class RasterWorkspace : IWorkspace, IRasterWorkspace
    {
        internal RasterWorkspace(string pathName)
        {
            PathName = pathName;
        }

        public string PathName { get; }
        public esriWorkspaceType Type => esriWorkspaceType.esriFileSystemWorkspace;
        public IEnumDataset get_Datasets(esriDatasetType DatasetType) => new EnumDataset(Enumerable.Empty<IDataset>());
        public void ExecuteSQL(string sqlStmt) => throw new NotSupportedException("A raster workspace runs no SQL.");

        public IRasterDataset OpenRasterDataset(string Name) => File.Exists(Path.Combine(PathName.Replace('\\', '/'), Name))
            ? new RasterDataset(this, Name) : throw new COMException("The raster does not exist: " + Name);
    }

    internal class RasterDataset : IRasterDataset, IDataset, IGeoDataset
    {
        private readonly RasterWorkspace workspace;
        private IEnvelope extent;

        internal RasterDataset(RasterWorkspace workspace, string name)
        {
            this.workspace = workspace;
            Name = name;
        }

        public string Name { get; }
        public string BrowseName => Name;
        public IWorkspace Workspace => workspace;
        public IName FullName => new DatasetName(this);
        private string FilePath => Path.Combine(workspace.PathName.Replace('\\', '/'), Name);

        public ISpatialReference SpatialReference => GeometryBridge.SpatialReferenceFromWkt(
            File.Exists(Path.ChangeExtension(FilePath, ".prj")) ? File.ReadAllText(Path.ChangeExtension(FilePath, ".prj")) : null);

        public IEnvelope Extent => extent ?? (extent = ReadExtent());
        public IRaster CreateDefaultRaster() => new Raster(this);

        // A world file (x.tfw, x.tifw or x.wld beside x.tif) gives the pixel size and the centre
        // of the upper-left pixel; the image file gives the pixel count.
        private IEnvelope ReadExtent()
        {
            string ext = Path.GetExtension(FilePath);
            string world = new[] { ext.Length > 2 ? "." + ext[1] + ext[ext.Length - 1] + "w" : ".w", ext + "w", ".wld" }
                .Select(e => Path.ChangeExtension(FilePath, e)).FirstOrDefault(File.Exists);
            var envelope = new EnvelopeClass { SpatialReference = SpatialReference };
            if (world == null)
                return envelope;
            double[] w = File.ReadAllLines(world).Where(l => l.Trim().Length > 0).Take(6)
                .Select(l => double.Parse(l.Trim(), CultureInfo.InvariantCulture)).ToArray();
            Size size;
            try
            {
                using (Stream stream = File.OpenRead(FilePath))
                using (Image image = Image.FromStream(stream, false, false))
                    size = image.Size;
            }
            catch (ArgumentException)
            {
                return envelope;
            }
            double left = w[4] - w[0] / 2, top = w[5] - w[3] / 2;
            envelope.PutCoords(left, top + w[3] * size.Height, left + w[0] * size.Width, top);
            return envelope;
        }
    }

    // A raster names its dataset's file (IDataset) for the layer made from it.
    internal class Raster : IRaster, IDataset, IGeoDataset
    {
        private readonly RasterDataset dataset;

        internal Raster(RasterDataset dataset)
        {
            this.dataset = dataset;
        }

        public string Name => dataset.Name;
        public string BrowseName => dataset.BrowseName;
        public IWorkspace Workspace => dataset.Workspace;
        public IName FullName => dataset.FullName;
        public ISpatialReference SpatialReference => dataset.SpatialReference;
        public IEnvelope Extent => dataset.Extent;
    }
}
