// Stand-in for ArcGIS Engine (ESRI.ArcGIS.DataSourcesFile), written for this project: a folder of
// shapefiles as a workspace (one workspace object per folder).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
    public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => Workspace.Open(fileName, false);
    }
}
