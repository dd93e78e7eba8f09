// Stand-in for ArcGIS Engine (ESRI.ArcGIS.DataSourcesRaster), written for this project: the raster
// workspace factory (new RasterWorkspaceFactory()).
using System;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class RasterWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => throw new NotImplementedException("stage 2");
    }

    public class RasterWorkspaceFactory : RasterWorkspaceFactoryClass
    {
    }
}
