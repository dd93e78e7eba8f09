// Stand-in for ArcGIS Engine (ESRI.ArcGIS.DataSourcesGDB), written for this project: a folder named
// *.gdb stands for a file geodatabase (one shapefile per feature class, a subfolder per feature
// dataset).
using System;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => throw new NotImplementedException("stage 2");
    }
}
