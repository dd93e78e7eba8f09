// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: the query
// definition of IFeatureWorkspace.CreateQueryDef, over one table of the workspace. Its where clause
// may end in "GROUP BY <fields> [HAVING count(*) <op> <n>]" (as the code writes it); its sub-fields
// are field names, or count(*) for the number of rows in a group.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Geodatabase
{
    internal class QueryDef : IQueryDef
    {
        private readonly Workspace workspace;

        internal QueryDef(Workspace workspace)
        {
            this.workspace = workspace;
        }

        public string Tables { get; set; }
        public string SubFields { get; set; }
        public string WhereClause { get; set; }

        public ICursor Evaluate()
        {
            // Tables is opened as a single feature class by its trimmed name. The engine's query
            // definitions accept a comma-separated list of tables and join them, which this stub
            // does not.
            var featureClass = (FeatureClass)workspace.OpenFeatureClass(Tables.Trim());
            Match m = Regex.Match(WhereClause ?? "", @"^(.*?)\s*\bgroup\s+by\s+(.+?)(?:\s+having\s+count\(\*\)\s*([<>=]+)\s*(\d+))?\s*$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            DataTable table = featureClass.Table();
            List<DataRow> found = Sql.Select(table, m.Success ? m.Groups[1].Value : WhereClause);
            IEnumerable<List<DataRow>> groups = found.Select(r => new List<DataRow> { r });
            if (m.Success)
            {
                string[] keys = Names(m.Groups[2].Value);
                groups = found.GroupBy(r => string.Join("\u0001", keys.Select(k => r[k]))).Select(g => g.ToList());
                if (m.Groups[3].Success)
                    groups = groups.Where(g => Compare(g.Count, m.Groups[3].Value, int.Parse(m.Groups[4].Value)));
            }
            string[] names = string.IsNullOrWhiteSpace(SubFields) || SubFields.Trim() == "*"
                ? table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray() : Names(SubFields);
            var fields = new FieldsClass(names.Select(n => IsCount(n)
                ? new FieldClass { Name = n, AliasName = n, Type = esriFieldType.esriFieldTypeInteger }
                : (FieldClass)featureClass.Fields.get_Field(featureClass.FindField(n))).ToList());
            return new FeatureCursor(null, groups.Select(g => (IFeature)new Feature(null, fields, names.Select(n => IsCount(n) ? (object)g.Count : g[0][n]).ToArray())).ToList());
        }

        private static string[] Names(string list) => list.Split(',').Select(n => n.Trim()).ToArray();

        private static bool IsCount(string name) => Regex.IsMatch(name, @"^count\(\s*\*\s*\)$", RegexOptions.IgnoreCase);

        private static bool Compare(int count, string op, int n)
        {
            switch (op)
            {
                case ">": return count > n;
                case ">=": return count >= n;
                case "<": return count < n;
                case "<=": return count <= n;
                case "<>": return count != n;
                default: return count == n;
            }
        }
    }
}
