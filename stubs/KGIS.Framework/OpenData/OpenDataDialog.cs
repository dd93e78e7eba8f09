// Stand-in for the host platform (KGIS.Framework.OpenData.*), written for this project: the
// open-data dialog, its filter, and the data objects it returns.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using KGIS.Framework.OpenData.InterFace;

namespace KGIS.Framework.OpenData.InterFace
{
    public interface ISpatialDataObject
    {
        string Name { get; }
        string FullName { get; }
        IName DatasetName { get; }
        esriDatasetType DatasetType { get; }
    }

    public interface ISpatialDataObjectFilter
    {
    }
}

namespace KGIS.Framework.OpenData.Filter
{
    public class FilterDatasetsAndLayers : ISpatialDataObjectFilter
    {
    }
}

namespace KGIS.Framework.OpenData.Control
{
    public class OpenDataDialog
    {
        public string Title { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool RestoreLocation { get; set; }
        public string StartLocation { get; set; }
        public string FinalLocation { get; set; }
        public List<ISpatialDataObject> Selection { get; } = new List<ISpatialDataObject>();
        public void AddFilter(ISpatialDataObjectFilter filter, bool defaultFilter) => throw new NotImplementedException("stage 2");
        public DialogResult ShowDialog() => throw new NotImplementedException("stage 2");
    }
}
