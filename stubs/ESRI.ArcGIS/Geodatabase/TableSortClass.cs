// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: sorting a
// table's rows (those its query filter finds) by one or more fields, each ascending unless set
// otherwise; no value sorts first, text sorts by its characters' codes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class TableSortClass : ITableSort
    {
        private readonly Dictionary<string, bool> ascending = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private List<int> sorted;

        public ITable Table { get; set; }
        public string Fields { get; set; }
        public IQueryFilter QueryFilter { get; set; }
        public ICursor Rows => new FeatureCursor((FeatureClass)Table, sorted);
        public void set_Ascending(string Field, bool value) => ascending[Field] = value;

        public void Sort(ITrackCancel TrackCancel)
        {
            var featureClass = (FeatureClass)Table;
            List<Feature> rows = featureClass.Query(QueryFilter).Select(featureClass.Fetch).ToList();
            var order = rows.OrderBy(r => 0);
            foreach (string name in Fields.Split(',').Select(f => f.Trim()))
            {
                int index = featureClass.FindField(name);
                order = ascending.TryGetValue(name, out bool up) && !up
                    ? order.ThenByDescending(r => r.get_Value(index), Values)
                    : order.ThenBy(r => r.get_Value(index), Values);
            }
            sorted = order.Select(r => r.OID).ToList();
        }

        private static readonly IComparer<object> Values = Comparer<object>.Create((a, b) =>
            a is DBNull || b is DBNull ? (b is DBNull ? 1 : 0) - (a is DBNull ? 1 : 0)
            : a is string s && b is string t ? string.CompareOrdinal(s, t) : Comparer.Default.Compare(a, b));
    }
}
