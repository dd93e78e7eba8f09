// Stand-in for ArcGIS Engine (ESRI.ArcGIS.DataSourcesGDB), written for this project: a folder named
// *.gdb stands for a file geodatabase (one shapefile per feature class, a subfolder per feature
// dataset); one workspace object per folder.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => Workspace.Open(fileName, true);
    }
}
