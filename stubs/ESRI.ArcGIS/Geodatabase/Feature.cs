// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: rows, features
// and feature buffers (each holds its own copy of the values; Store, or a cursor's UpdateFeature,
// writes them back), cursors, and the split of a polygon feature by a line.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Operation.Polygonize;

namespace ESRI.ArcGIS.Geodatabase
{
    public class Feature : IFeature, IFeatureBuffer, IFeatureEdit
    {
        private readonly FeatureClass featureClass;
        private readonly object[] values;
        private bool ownShape;

        // featureClass is null for the rows of a query definition.
        internal Feature(FeatureClass featureClass, IFields fields, object[] values)
        {
            this.featureClass = featureClass;
            Fields = fields;
            this.values = (object[])values.Clone();
        }

        public IFields Fields { get; }
        public IndexedProperty<object> Value => new IndexedProperty<object>(get_Value);
        public object get_Value(int index) => index == 1 && featureClass != null ? Shape : values[index];

        public void set_Value(int index, object value)
        {
            if (featureClass == null)
                values[index] = value;
            else if (index == 1)
                Shape = value as IGeometry;
            else if (index > 1)
                values[index] = ((FieldsClass)Fields)[index].ToValue(value);
        }

        // The feature's own geometry: changing it changes the feature, which Store then writes.
        public IGeometry Shape
        {
            get
            {
                if (!ownShape)
                {
                    values[1] = FeatureClass.Copy(values[1] as IGeometry);
                    ownShape = true;
                }
                return values[1] as IGeometry;
            }
            set
            {
                values[1] = value;
                ownShape = true;
            }
        }

        public IGeometry ShapeCopy => FeatureClass.Copy(values[1] as IGeometry);
        public bool HasOID => featureClass != null && values[0] is int;
        public int OID => HasOID ? (int)values[0] : -1;
        public ITable Table => featureClass;
        public IObjectClass Class => featureClass;

        public void Store() => featureClass.Put(OID, Snapshot(OID), true);
        public void Delete() => featureClass.Put(OID, null, true);

        // The polygon cut by the line into its faces: one new feature per piece, with this feature's
        // attributes, replaces it. Null when the line does not split the polygon.
        public ISet Split(IGeometry geometry)
        {
            var shape = values[1] as IGeometry;
            NetTopologySuite.Geometries.Geometry polygon = FeatureClass.ToNts(shape);
            var polygonizer = new Polygonizer();
            polygonizer.Add(polygon.Boundary.Union(FeatureClass.ToNts(geometry)));
            var pieces = polygonizer.GetPolygons().Where(p => polygon.Contains(p.InteriorPoint)).ToList();
            if (pieces.Count < 2)
                return null;
            var set = new FeatureSet();
            foreach (NetTopologySuite.Geometries.Geometry piece in pieces)
            {
                IFeature feature = featureClass.CreateFeature();
                SplitAttributes(feature);
                feature.Shape = GeometryBridge.FromNts(piece, shape.SpatialReference);
                feature.Store();
                set.Items.Add(feature);
            }
            Delete();
            return set;
        }

        // The attributes of this feature given to a feature made from it.
        public void SplitAttributes(IFeature feature)
        {
            for (int i = 2; i < values.Length; i++)
            {
                int index = feature.Fields.FindField(Fields.get_Field(i).Name);
                if (index > 1)
                    feature.set_Value(index, values[i]);
            }
        }

        internal FeatureClass.Record Snapshot(int oid)
        {
            var copy = (object[])values.Clone();
            copy[0] = oid;
            if (ownShape)
                copy[1] = FeatureClass.Copy(copy[1] as IGeometry);
            return new FeatureClass.Record(copy);
        }
    }

    // Search, update and insert cursors: the rows found when the cursor was made, fetched one by
    // one (the Recycling flag makes no difference: each row is a new object).
    internal class FeatureCursor : IFeatureCursor, ICursor
    {
        private readonly FeatureClass featureClass;
        private readonly IEnumerator<IFeature> rows;

        internal FeatureCursor(FeatureClass featureClass, IEnumerable<IFeature> rows)
        {
            this.featureClass = featureClass;
            this.rows = rows.GetEnumerator();
        }

        internal FeatureCursor(FeatureClass featureClass, List<int> oids)
            : this(featureClass, oids.Select(featureClass.Fetch).Where(f => f != null))
        {
        }

        public IFeature NextFeature()
        {
            if (rows.MoveNext())
                return rows.Current;
            featureClass?.Flush();
            return null;
        }

        public IRow NextRow() => NextFeature();
        public void UpdateFeature(IFeature Object) => featureClass.Put(Object.OID, ((Feature)Object).Snapshot(Object.OID), false);

        public object InsertFeature(IFeatureBuffer buffer)
        {
            int oid = featureClass.NewOid();
            featureClass.Put(oid, ((Feature)buffer).Snapshot(oid), false);
            return oid;
        }

        public void Flush() => featureClass.Flush();
    }

    internal class FeatureSet : ISet
    {
        internal readonly List<object> Items = new List<object>();
        private int position;

        public object Next() => position < Items.Count ? Items[position++] : null;
        public void Reset() => position = 0;
    }
}
