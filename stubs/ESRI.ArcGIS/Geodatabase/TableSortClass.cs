// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: sorting a
// table's rows.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class TableSortClass : ITableSort
    {
        public ITable Table { get; set; }
        public string Fields { get; set; }
        public IQueryFilter QueryFilter { get; set; }
        public ICursor Rows => throw new NotImplementedException("stage 2");
        public void set_Ascending(string Field, bool value) => throw new NotImplementedException("stage 2");
        public void Sort(ITrackCancel TrackCancel) => throw new NotImplementedException("stage 2");
    }
}
