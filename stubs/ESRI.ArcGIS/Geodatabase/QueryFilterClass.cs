// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: query and
// spatial filters (they only hold the query; feature classes evaluate it), and the evaluation of
// where clauses.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
    }

    public class SpatialFilterClass : ISpatialFilter
    {
        public string WhereClause { get; set; }
        public IGeometry Geometry { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
    }

    // Where clauses are evaluated by System.Data's expression evaluator over a table of the rows'
    // values (all fields but the shape, column 0 the OID); "x BETWEEN a AND b", which it lacks, is
    // rewritten first.
    internal static class Sql
    {
        internal static DataTable Table(FieldsClass fields, IEnumerable<object[]> rows)
        {
            var table = new DataTable { CaseSensitive = true, Locale = CultureInfo.InvariantCulture };
            var columns = new List<int>();
            for (int i = 0; i < fields.FieldCount; i++)
            {
                if (fields[i].Type == esriFieldType.esriFieldTypeGeometry)
                    continue;
                table.Columns.Add(fields[i].Name, fields[i].ValueType);
                columns.Add(i);
            }
            foreach (object[] values in rows)
                table.Rows.Add(columns.Select(i => values[i]).ToArray());
            return table;
        }

        internal static List<DataRow> Select(DataTable table, string where)
        {
            if (string.IsNullOrWhiteSpace(where))
                return table.Rows.Cast<DataRow>().ToList();
            where = Regex.Replace(where, @"([\w\[\]]+)\s+between\s+(\S+)\s+and\s+(\S+)", "($1 >= $2 AND $1 <= $3)", RegexOptions.IgnoreCase);
            DataColumn test = table.Columns.Add(Guid.NewGuid().ToString("N"), typeof(bool), where);
            return table.Rows.Cast<DataRow>().Where(r => r[test] is bool b && b).ToList();
        }

        internal static List<int> Where(FieldsClass fields, IEnumerable<object[]> rows, string where) => string.IsNullOrWhiteSpace(where)
            ? rows.Select(values => (int)values[0]).ToList()
            : Select(Table(fields, rows), where).Select(r => (int)r[0]).ToList();
    }
}
