// Stand-in for ArcGIS Engine (ESRI.ArcGIS.DataSourcesFile), written for this project: a folder of
// shapefiles as a workspace.
using System;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
    public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => throw new NotImplementedException("stage 2");
    }
}
