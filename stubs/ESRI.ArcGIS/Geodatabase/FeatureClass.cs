// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: the feature
// class (the code casts layers' classes to this type). Its rows are held in memory, loaded from a
// shapefile and written back to it through NetTopologySuite.IO.Esri.Shapefile: at once outside an
// edit session (a cursor's writes when it is flushed or runs out), at StopEditing(true) inside one.
// Fields: 0 the OID (a shapefile folder's FID, the record number from 0; a *.gdb's OBJECTID, kept
// in a DBF column of that name, from 1 where the column is missing), 1 the shape, then the DBF
// columns. An optional "<class>.schema" text file beside the .shp holds what a geodatabase keeps
// and a DBF cannot, one tab-separated line each: "<tab><class alias>", or
// "<FIELD><tab><alias>[<tab><domain>[<tab><code>=<name>]...]" (a coded-value domain).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Geometries.Prepared;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geodatabase
{
    public class FeatureClass : IFeatureClass, IDataset, IGeoDataset, ITable
    {
        // One stored row: its values, never changed once stored, and their NetTopologySuite shape.
        internal sealed class Record
        {
            internal readonly object[] Values;
            private Nts.Geometry nts;

            internal Record(object[] values)
            {
                Values = values;
            }

            internal Nts.Geometry Nts => nts ?? (nts = Values[1] is IGeometry g ? GeometryBridge.ToNts(g) : null);
        }

        private readonly Workspace workspace;
        private readonly string path;
        private readonly FieldsClass fields;
        private readonly DbfField[] dbfFields;
        private readonly int[] dbfValueIndex;
        private readonly ShapeType shapeType;
        private readonly Encoding encoding;
        private readonly string projection;
        private SortedDictionary<int, Record> rows = new SortedDictionary<int, Record>();
        private SortedDictionary<int, Record> saved;
        private int nextOid;
        private bool dirty;

        internal FeatureClass(Workspace workspace, string path, IFeatureDataset dataset)
        {
            this.workspace = workspace;
            this.path = path;
            FeatureDataset = dataset;
            Name = AliasName = Path.GetFileNameWithoutExtension(path);
            var list = new List<FieldClass>
            {
                new FieldClass { Name = workspace.IsGdb ? "OBJECTID" : "FID", Type = esriFieldType.esriFieldTypeOID },
                new FieldClass { Name = workspace.IsGdb ? "SHAPE" : "Shape", Type = esriFieldType.esriFieldTypeGeometry }
            };
            using (var reader = Shapefile.OpenRead(path))
            {
                shapeType = reader.ShapeType;
                encoding = reader.Encoding;
                projection = reader.Projection;
                SpatialReference = GeometryBridge.SpatialReferenceFromWkt(projection);
                List<DbfField> dbf = reader.Fields.ToList();
                if (workspace.IsGdb && !dbf.Any(f => IsOidColumn(f)))
                    dbf.Insert(0, new DbfNumericInt32Field("OBJECTID"));
                dbfFields = dbf.ToArray();
                dbfValueIndex = new int[dbfFields.Length];
                for (int i = 0; i < dbfFields.Length; i++)
                {
                    if (IsOidColumn(dbfFields[i]))
                        continue;
                    dbfValueIndex[i] = list.Count;
                    list.Add(new FieldClass { Name = dbfFields[i].Name, Type = TypeOf(dbfFields[i]) });
                }
                while (reader.Read(out bool deleted))
                {
                    if (deleted)
                        continue;
                    var values = new object[list.Count];
                    for (int i = 0; i < dbfFields.Length; i++)
                        values[dbfValueIndex[i]] = list[dbfValueIndex[i]].ToValue(dbfFields[i].Value);
                    int oid = values[0] is int id ? id : rows.Count + (workspace.IsGdb ? 1 : 0);
                    values[0] = oid;
                    values[1] = reader.Geometry == null || reader.Geometry.IsEmpty ? null : GeometryBridge.FromNts(reader.Geometry, SpatialReference);
                    rows[oid] = new Record(values);
                }
            }
            foreach (FieldClass field in list)
                field.AliasName = field.Name;
            ReadSchema(Path.ChangeExtension(path, ".schema"), list);
            fields = new FieldsClass(list);
            nextOid = rows.Count == 0 ? (workspace.IsGdb ? 1 : 0) : rows.Keys.Last() + 1;
            if (workspace.IsEditing)
                BeginSession();
        }

        public string Name { get; }
        public string BrowseName => Name;
        public IWorkspace Workspace => workspace;
        public IName FullName => new DatasetName(this);
        public ISpatialReference SpatialReference { get; }
        public IEnvelope Extent => ToEnvelope(Bounds, SpatialReference);

        public IFields Fields => fields;
        public string OIDFieldName => fields[0].Name;
        public string AliasName { get; private set; }
        public int FindField(string Name) => fields.FindField(Name);

        public esriGeometryType ShapeType
        {
            get
            {
                string type = shapeType.ToString();
                // Only polyline, polygon, multipoint and point shapefiles are told apart here, and
                // any other shape type, multipatch included, reports esriGeometryNull; the engine
                // reports a multipatch shapefile as esriGeometryMultiPatch.
                return type.StartsWith("PolyLine") ? esriGeometryType.esriGeometryPolyline
                    : type.StartsWith("Polygon") ? esriGeometryType.esriGeometryPolygon
                    : type.StartsWith("MultiPoint") ? esriGeometryType.esriGeometryMultipoint
                    : type.StartsWith("Point") ? esriGeometryType.esriGeometryPoint : esriGeometryType.esriGeometryNull;
            }
        }

        public esriFeatureType FeatureType => esriFeatureType.esriFTSimple;
        public IFeatureDataset FeatureDataset { get; }

        // Like the engine, a new feature is a stored row at once, with no shape and no values.
        public IFeature CreateFeature()
        {
            int oid = nextOid++;
            Put(oid, new Record(Blank(oid)), true);
            return Fetch(oid);
        }

        public IFeatureBuffer CreateFeatureBuffer() => new Feature(this, fields, Blank(DBNull.Value));

        public IFeature GetFeature(int ID) => Fetch(ID) ?? throw new COMException("A requested row object could not be located: " + Name + " " + ID);
        public int FeatureCount(IQueryFilter QueryFilter) => Query(QueryFilter).Count;
        public IFeatureCursor Search(IQueryFilter filter, bool Recycling) => new FeatureCursor(this, Query(filter));
        public IFeatureCursor Update(IQueryFilter filter, bool Recycling) => new FeatureCursor(this, Query(filter));
        /// <summary>
        /// useBuffering is ignored, and each InsertFeature puts its row into the in-memory rows at
        /// once, whereas the engine with buffering on keeps inserted rows in its buffer until Flush
        /// or until the buffer fills.
        /// </summary>
        public IFeatureCursor Insert(bool useBuffering) => new FeatureCursor(this, new List<int>());

        ICursor ITable.Search(IQueryFilter QueryFilter, bool Recycling) => new FeatureCursor(this, Query(QueryFilter));
        public int RowCount(IQueryFilter QueryFilter) => Query(QueryFilter).Count;

        public void DeleteSearchedRows(IQueryFilter QueryFilter)
        {
            foreach (int oid in Query(QueryFilter))
                Put(oid, null, false);
            Flush();
        }

        // Each fetch gives a new object holding the stored values.
        internal Feature Fetch(int oid) => rows.TryGetValue(oid, out Record record) ? new Feature(this, fields, record.Values) : null;

        internal Nts.Geometry ShapeOf(int oid) => rows[oid].Nts;

        internal int NewOid() => nextOid++;

        // The OIDs of the rows that meet the filter: its where clause, and for a spatial filter the
        // engine's esriSpatialRelIntersects (the one relation the code asks for).
        internal List<int> Query(IQueryFilter filter)
        {
            IEnumerable<Record> found = rows.Values;
            if (filter is ISpatialFilter spatial && spatial.Geometry != null)
            {
                IPreparedGeometry geometry = PreparedGeometryFactory.Prepare(ToNts(spatial.Geometry));
                found = found.Where(r => r.Nts != null && geometry.Intersects(r.Nts));
            }
            return Sql.Where(fields, found.Select(r => r.Values), filter?.WhereClause);
        }

        internal System.Data.DataTable Table() => Sql.Table(fields, rows.Values.Select(r => r.Values));

        // Stores a row (null deletes it), logs the change in the workspace's edit operation, and
        // outside an edit session writes the shapefile (now, or when the caller flushes).
        internal void Put(int oid, Record after, bool write)
        {
            rows.TryGetValue(oid, out Record before);
            Set(oid, after);
            workspace.Log(this, oid, before, after);
            if (write)
                Flush();
        }

        internal void Set(int oid, Record record)
        {
            if (record == null)
                rows.Remove(oid);
            else
                rows[oid] = record;
            dirty = true;
        }

        internal void Flush()
        {
            if (dirty && !workspace.IsEditing)
                Save();
        }

        internal void BeginSession()
        {
            saved = new SortedDictionary<int, Record>(rows);
        }

        // Called once the session has ended: saving writes the changes, otherwise they are dropped.
        internal void EndSession(bool save)
        {
            if (!save && saved != null)
            {
                rows = saved;
                dirty = false;
            }
            saved = null;
            Flush();
        }

        internal Nts.Envelope Bounds
        {
            get
            {
                var bounds = new Nts.Envelope();
                foreach (Record record in rows.Values)
                    if (record.Nts != null)
                        bounds.ExpandToInclude(record.Nts.EnvelopeInternal);
                return bounds;
            }
        }

        internal static IEnvelope ToEnvelope(Nts.Envelope bounds, ISpatialReference spatialReference)
        {
            var extent = new EnvelopeClass { SpatialReference = spatialReference };
            if (!bounds.IsNull)
                extent.PutCoords(bounds.MinX, bounds.MinY, bounds.MaxX, bounds.MaxY);
            return extent;
        }

        internal static Nts.Geometry ToNts(IGeometry geometry) => geometry is IEnvelope e
            ? new Nts.GeometryFactory().ToGeometry(new Nts.Envelope(e.XMin, e.XMax, e.YMin, e.YMax))
            : GeometryBridge.ToNts(geometry);

        internal static IGeometry Copy(IGeometry geometry) => geometry == null ? null
            : (geometry as IClone)?.Clone() as IGeometry ?? GeometryBridge.FromNts(GeometryBridge.ToNts(geometry), geometry.SpatialReference);

        private object[] Blank(object oid)
        {
            var values = new object[fields.FieldCount];
            for (int i = 2; i < values.Length; i++)
                values[i] = DBNull.Value;
            values[0] = oid;
            return values;
        }

        private void Save()
        {
            var options = new ShapefileWriterOptions(shapeType, dbfFields) { Encoding = encoding, Projection = projection };
            using (var writer = Shapefile.OpenWrite(path, options))
            {
                foreach (Record record in rows.Values)
                {
                    writer.Geometry = record.Nts ?? EmptyShape();
                    for (int i = 0; i < dbfFields.Length; i++)
                        writer.Fields[dbfFields[i].Name].Value = ToDbf(dbfFields[i], record.Values[dbfValueIndex[i]]);
                    writer.Write();
                }
            }
            dirty = false;
        }

        private Nts.Geometry EmptyShape()
        {
            switch (ShapeType)
            {
                case esriGeometryType.esriGeometryPolygon: return Nts.MultiPolygon.Empty;
                case esriGeometryType.esriGeometryPolyline: return Nts.MultiLineString.Empty;
                case esriGeometryType.esriGeometryMultipoint: return Nts.MultiPoint.Empty;
                default: return Nts.Point.Empty;
            }
        }

        private bool IsOidColumn(DbfField field) => workspace.IsGdb && string.Equals(field.Name, "OBJECTID", StringComparison.OrdinalIgnoreCase);

        // The engine's reading of DBF types: N with no decimals is a short (up to 4 digits) or long
        // (up to 10) integer, other numbers are doubles; logical values are read as text.
        private static esriFieldType TypeOf(DbfField field)
        {
            switch (field.FieldType)
            {
                case DbfType.Character:
                case DbfType.Logical:
                    return esriFieldType.esriFieldTypeString;
                case DbfType.Date:
                    return esriFieldType.esriFieldTypeDate;
                case DbfType.Numeric when field.NumericScale == 0 && field.Length <= 10:
                    return field.Length <= 4 ? esriFieldType.esriFieldTypeSmallInteger : esriFieldType.esriFieldTypeInteger;
                default:
                    return esriFieldType.esriFieldTypeDouble;
            }
        }

        private static object ToDbf(DbfField field, object value)
        {
            if (value == null || value is DBNull)
                return null;
            CultureInfo c = CultureInfo.InvariantCulture;
            switch (field)
            {
                case DbfCharacterField _: return Convert.ToString(value, c);
                case DbfNumericInt32Field _: return Convert.ToInt32(value, c);
                case DbfNumericInt64Field _: return Convert.ToInt64(value, c);
                case DbfNumericDecimalField _: return Convert.ToDecimal(value, c);
                case DbfDateField _: return Convert.ToDateTime(value, c);
                case DbfLogicalField _: return "TtYy1".IndexOf((Convert.ToString(value, c) + " ")[0]) >= 0;
                default: return Convert.ToDouble(value, c);
            }
        }

        private void ReadSchema(string file, List<FieldClass> list)
        {
            if (!File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length < 2 || line.StartsWith("#"))
                    continue;
                if (parts[0].Length == 0)
                {
                    AliasName = parts[1];
                    continue;
                }
                FieldClass field = list.Find(f => string.Equals(f.Name, parts[0], StringComparison.OrdinalIgnoreCase));
                if (field == null)
                    continue;
                field.AliasName = parts[1];
                if (parts.Length < 3)
                    continue;
                var domain = new CodedValueDomainClass { Name = parts[2] };
                foreach (string code in parts.Skip(3))
                {
                    int eq = code.IndexOf('=');
                    domain.Codes.Add(new KeyValuePair<string, string>(code.Substring(0, Math.Max(eq, 0)), code.Substring(eq + 1)));
                }
                field.Domain = domain;
            }
        }
    }
}
