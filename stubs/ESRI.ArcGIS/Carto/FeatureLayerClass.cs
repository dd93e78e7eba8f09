// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the feature layer over
// a feature class (its dataset members hand on to the class), with its definition expression
// applied to every search, its selection (a set of object ids), identify, and a simple renderer.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class FeatureLayerClass : IGeoFeatureLayer, IFeatureLayerDefinition, IFeatureSelection, IIdentify, IDataset,
        ILayerGeneralProperties, IMapMember
    {
        private const int IdentifyPixels = 3;
        private IFeatureClass featureClass;
        private LayerSelectionSet selection = new LayerSelectionSet(null);
        private IFeatureRenderer renderer;

        MapClass IMapMember.Map { get; set; }

        // Where a map document said the data is, kept for a layer whose data could not be opened.
        internal string SourceWorkspace { get; set; }
        internal string SourceName { get; set; }

        public IFeatureClass FeatureClass
        {
            get => featureClass;
            set
            {
                featureClass = value;
                selection = new LayerSelectionSet(value);
            }
        }

        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Selectable { get; set; } = true;
        public bool Valid => featureClass != null;
        public double MinimumScale { get; set; }
        public double MaximumScale { get; set; }
        public string LayerDescription { get; set; }
        public string DefinitionExpression { get; set; }
        public ISymbol SelectionSymbol { get; set; }

        // The envelope of the features the layer shows.
        public IEnvelope AreaOfInterest
        {
            get
            {
                IEnvelope extent = null;
                foreach (IFeature f in MapHelper.Features(Search(null, false)))
                    if (f.Shape != null && !f.Shape.IsEmpty)
                        extent = MapHelper.Union(extent, f.Shape.Envelope);
                if (extent != null)
                    extent.SpatialReference = (featureClass as IGeoDataset)?.SpatialReference;
                return extent;
            }
        }

        public IFeatureRenderer Renderer
        {
            get => renderer ?? (renderer = new SimpleRendererClass { Symbol = DefaultSymbol() });
            set => renderer = value;
        }

        private ISymbol DefaultSymbol()
        {
            IRgbColor color = new RgbColorClass { Red = 80, Green = 120, Blue = 200 };
            switch (featureClass?.ShapeType)
            {
                case esriGeometryType.esriGeometryPoint:
                case esriGeometryType.esriGeometryMultipoint:
                    return new SimpleMarkerSymbolClass { Color = color };
                case esriGeometryType.esriGeometryPolygon:
                    return new SimpleFillSymbolClass { Outline = new SimpleLineSymbolClass { Color = color } };
                default:
                    return new SimpleLineSymbolClass { Color = color };
            }
        }

        public IFeatureCursor Search(IQueryFilter QueryFilter, bool Recycling)
        {
            if (featureClass == null)
                return null;
            if (string.IsNullOrWhiteSpace(DefinitionExpression))
                return featureClass.Search(QueryFilter, Recycling);
            string where = string.IsNullOrWhiteSpace(QueryFilter?.WhereClause)
                ? DefinitionExpression : "(" + DefinitionExpression + ") AND (" + QueryFilter.WhereClause + ")";
            // When a definition expression is set, only the geometry, spatial relation and
            // combined where clause reach the class search, so any other setting on the caller's
            // filter is not carried over; the engine's layer keeps the caller's filter and only
            // adds the expression to its where clause.
            IQueryFilter filter = QueryFilter is ISpatialFilter spatial
                ? new SpatialFilterClass { Geometry = spatial.Geometry, SpatialRel = spatial.SpatialRel, WhereClause = where }
                : (IQueryFilter)new QueryFilterClass { WhereClause = where };
            return featureClass.Search(filter, Recycling);
        }

        public ISelectionSet SelectionSet
        {
            get => selection;
            set
            {
                selection = new LayerSelectionSet(featureClass);
                IEnumIDs ids = value?.IDs;
                int id;
                while (ids != null && (id = ids.Next()) >= 0)
                    selection.Add(id);
            }
        }

        public void Add(IFeature Feature) => selection.Add(Feature.OID);
        public void Clear() => selection = new LayerSelectionSet(featureClass);

        // Features under the geometry; a point searches a few pixels around it. Null if none.
        public IArray Identify(IGeometry pGeom)
        {
            MapClass map = ((IMapMember)this).Map;
            double tolerance = pGeom is IPoint && map != null ? IdentifyPixels * map.Display.Transformation.Resolution : 0;
            IArray result = new ArrayClass();
            foreach (IFeature f in MapHelper.Intersecting(this, MapHelper.SearchShape(pGeom, tolerance)))
                result.Add(new FeatureIdentifyObjectClass { Row = f });
            return result.Count > 0 ? result : null;
        }

        string IDataset.Name => (featureClass as IDataset)?.Name;
        string IDataset.BrowseName => (featureClass as IDataset)?.BrowseName;
        IWorkspace IDataset.Workspace => (featureClass as IDataset)?.Workspace;
        IName IDataset.FullName => (featureClass as IDataset)?.FullName;
    }

    // One symbol for every feature.
    public class SimpleRendererClass : IFeatureRenderer, ISimpleRenderer
    {
        public ISymbol Symbol { get; set; }
        public ISymbol get_SymbolByFeature(IFeature Feature) => Symbol;
    }

    public class FeatureIdentifyObjectClass : IFeatureIdentifyObj, IRowIdentifyObject
    {
        public IRow Row { get; internal set; }
    }

    // A selection set: object ids of a feature class (a layer's selection, or the features a
    // construction made).
    internal class LayerSelectionSet : ISelectionSet
    {
        private readonly SortedSet<int> ids = new SortedSet<int>();
        private readonly IFeatureClass featureClass;

        internal LayerSelectionSet(IFeatureClass featureClass)
        {
            this.featureClass = featureClass;
        }

        public int Count => ids.Count;
        public IEnumIDs IDs => new EnumIDsClass(ids.ToList());
        public void Add(int OID) => ids.Add(OID);

        // The ids follow one another in memory from OIDList on (the COM form of an array).
        public void AddList(int Count, ref int OIDList)
        {
            for (int i = 0; i < Count; i++)
                ids.Add(Unsafe.Add(ref OIDList, i));
        }

        public void RemoveList(int Count, ref int OIDList)
        {
            for (int i = 0; i < Count; i++)
                ids.Remove(Unsafe.Add(ref OIDList, i));
        }

        public void Search(IQueryFilter QueryFilter, bool Recycling, out ICursor Cursor)
        {
            // Recycling is ignored here: the class search always gets false, and the list holds
            // each feature as its own object, while the engine's recycling cursor hands back one
            // reused feature object on every call.
            IEnumerable<IFeature> features = QueryFilter == null
                ? ids.Select(id => featureClass.GetFeature(id)).Where(f => f != null)
                : MapHelper.Features(featureClass.Search(QueryFilter, false)).Where(f => ids.Contains(f.OID));
            Cursor = new FeatureListCursor(features.ToList());
        }
    }

    internal class EnumIDsClass : IEnumIDs
    {
        private readonly List<int> ids;
        private int next;

        internal EnumIDsClass(List<int> ids)
        {
            this.ids = ids;
        }

        public int Next() => next < ids.Count ? ids[next++] : -1;
        public void Reset() => next = 0;
    }

    // A cursor over features already found; updating stores the feature.
    internal class FeatureListCursor : ICursor, IFeatureCursor
    {
        private readonly List<IFeature> features;
        private int next;

        internal FeatureListCursor(List<IFeature> features)
        {
            this.features = features;
        }

        public IRow NextRow() => NextFeature();
        public IFeature NextFeature() => next < features.Count ? features[next++] : null;
        public void UpdateFeature(IFeature Object) => Object.Store();
        public object InsertFeature(IFeatureBuffer buffer) => throw new System.NotSupportedException("a selection cursor does not insert");

        public void Flush()
        {
        }
    }
}
