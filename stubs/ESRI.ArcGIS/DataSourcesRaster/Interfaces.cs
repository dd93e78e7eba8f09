// Stand-in for ArcGIS Engine (ESRI.ArcGIS.DataSourcesRaster), written for this project: the raster
// workspace interface.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterWorkspace
    {
        IRasterDataset OpenRasterDataset(string Name);
    }
}
