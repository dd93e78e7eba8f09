// Stand-in for ArcGIS Engine (ESRI.ArcGIS.DataSourcesRaster), written for this project: the raster
// workspace interface, and the raster's dataset (which names its file).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterWorkspace
    {
        IRasterDataset OpenRasterDataset(string Name);
    }

    public interface IRaster2 : IRaster
    {
        IRasterDataset RasterDataset { get; }
    }
}
