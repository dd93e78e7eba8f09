// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the map, which is
// also its own active view (extent, screen display, graphics) and raises the active-view events.
// Layer 0 is the top of the drawing list; a map takes the coordinate system of the first layer
// that has one (while it has none), and the extent of the first layer with data. The scale assumes 96 dpi.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    // Layers that need to know the map they are in (for pixel tolerances and selection events).
    internal interface IMapMember
    {
        MapClass Map { get; set; }
    }

    public class MapClass : IMap, IActiveView, IGraphicsContainer, IActiveViewEvents_Event, IMxdContents
    {
        private const double MetresPerInch = 0.0254, Dpi = 96;
        private readonly List<ILayer> layers = new List<ILayer>();
        private readonly ScreenDisplayClass display = new ScreenDisplayClass();
        private ISpatialReference spatialReference;
        private bool hasExtent;

        public event IActiveViewEvents_ItemAddedEventHandler ItemAdded;
        public event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
        public event IActiveViewEvents_ItemReorderedEventHandler ItemReordered;
        public event IActiveViewEvents_ContentsChangedEventHandler ContentsChanged;
        public event IActiveViewEvents_ContentsClearedEventHandler ContentsCleared;
        public event IActiveViewEvents_SelectionChangedEventHandler SelectionChanged;

        // For the map control: the visible bounds or device frame changed; the view needs drawing.
        internal event Action ExtentChanged;
        internal event Action Invalidated;

        public MapClass()
        {
            display.Transformation.Changed += () => ExtentChanged?.Invoke();
        }

        internal ScreenDisplayClass Display => display;
        internal bool HasExtent => hasExtent;
        internal List<IElement> Elements { get; } = new List<IElement>();
        internal IEnumerable<ILayer> AllLayers => MapHelper.Flatten(layers);

        public string Name { get; set; } = "Layers";
        public int LayerCount => layers.Count;
        public ILayer get_Layer(int Index) => layers[Index];

        // A UID names the interface (by its id) the layers must implement; null takes every layer.
        internal IEnumerable<ILayer> LayersOf(IUID uid, bool recursive)
        {
            IEnumerable<ILayer> all = recursive ? AllLayers : layers;
            if (uid?.Value == null)
                return all;
            Guid id = new Guid(uid.Value.ToString());
            // Only these four interface ids are matched. A UID for any other interface, such as a
            // raster layer's, gives no layers in this stub, while the engine returns every layer
            // that implements the named interface.
            Type type = new[] { typeof(IFeatureLayer), typeof(IGeoFeatureLayer), typeof(IGroupLayer), typeof(ICompositeLayer) }
                .FirstOrDefault(t => t.GUID == id);
            return all.Where(l => type != null && type.IsInstanceOfType(l));
        }

        public IEnumLayer get_Layers(IUID uid, bool recursive) => new EnumLayerClass(LayersOf(uid, recursive));

        public void AddLayer(ILayer Layer)
        {
            layers.Insert(0, Layer);
            Attach(Layer, this);
            if (!MapHelper.IsKnown(spatialReference))
            {
                ISpatialReference sr = LayerSpatialReference(Layer);
                if (MapHelper.IsKnown(sr))
                    SpatialReference = sr;
            }
            if (!hasExtent || layers.All(l => l == Layer || l.AreaOfInterest == null))
            {
                IEnvelope aoi = Layer.AreaOfInterest;
                if (aoi != null && !aoi.IsEmpty)
                    Extent = aoi;
            }
            ItemAdded?.Invoke(Layer);
            Invalidate();
        }

        public void DeleteLayer(ILayer Layer)
        {
            if (!layers.Remove(Layer))
            {
                IGroupLayer parent = AllLayers.OfType<IGroupLayer>().FirstOrDefault(g => g is ICompositeLayer c && Members(c).Contains(Layer));
                if (parent == null)
                    return;
                parent.Delete(Layer);
            }
            Attach(Layer, null);
            ItemDeleted?.Invoke(Layer);
            Invalidate();
        }

        public void MoveLayer(ILayer Layer, int toIndex)
        {
            if (!layers.Remove(Layer))
                return;
            toIndex = Math.Max(0, Math.Min(toIndex, layers.Count));
            layers.Insert(toIndex, Layer);
            ItemReordered?.Invoke(Layer, toIndex);
            Invalidate();
        }

        public void ClearLayers()
        {
            foreach (ILayer layer in layers)
                Attach(layer, null);
            layers.Clear();
            ContentsCleared?.Invoke();
            Invalidate();
        }

        // A map without a coordinate system (an empty one) reports the unknown one, as the engine's does.
        public ISpatialReference SpatialReference
        {
            get => spatialReference ?? new UnknownCoordinateSystemClass();
            set
            {
                spatialReference = value;
                display.Transformation.SpatialReference = value;
            }
        }

        // Units from the coordinate system's WKT: geographic gives degrees, a projected one its
        // linear unit (metres or feet).
        public esriUnits MapUnits
        {
            get
            {
                if (!MapHelper.IsKnown(spatialReference))
                    return esriUnits.esriUnknownUnits;
                string wkt = GeometryBridge.WktOf(spatialReference) ?? "";
                if (wkt.TrimStart().StartsWith("GEOGCS", StringComparison.OrdinalIgnoreCase))
                    return esriUnits.esriDecimalDegrees;
                int unit = wkt.LastIndexOf("UNIT[", StringComparison.OrdinalIgnoreCase);
                string[] parts = unit < 0 ? new string[0] : wkt.Substring(unit).Split(',', ']');
                // The unit is read from the last UNIT clause of the WKT. Any projected unit whose
                // factor is not within 0.0001 of 0.3048 is reported as metres here, while the
                // engine reports the coordinate system's own unit.
                return parts.Length > 1 && double.TryParse(parts[1], System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out double factor) && Math.Abs(factor - 0.3048) < 1e-4
                    ? esriUnits.esriFeet : esriUnits.esriMeters;
            }
        }

        private double MetresPerUnit => new UnitConverterClass().ConvertUnits(1, MapUnits, esriUnits.esriMeters);

        // Map units shown across the window, in metres, over the window's width in metres.
        public double MapScale
        {
            get => display.Transformation.Resolution * MetresPerUnit * Dpi / MetresPerInch;
            set
            {
                if (value <= 0)
                    return;
                IEnvelope e = Extent;
                double cx = (e.XMin + e.XMax) / 2, cy = (e.YMin + e.YMax) / 2;
                double res = value * MetresPerInch / Dpi / MetresPerUnit;
                DisplayTransformationClass t = display.Transformation;
                Extent = new EnvelopeClass
                {
                    XMin = cx - res * t.Width / 2, XMax = cx + res * t.Width / 2,
                    YMin = cy - res * t.Height / 2, YMax = cy + res * t.Height / 2, SpatialReference = spatialReference
                };
            }
        }

        // The selected features of every feature layer, in layer order.
        public ISelection FeatureSelection
        {
            get
            {
                List<IFeature> features = new List<IFeature>();
                foreach (IFeatureLayer layer in AllLayers.OfType<IFeatureLayer>())
                {
                    ISelectionSet set = (layer as IFeatureSelection)?.SelectionSet;
                    if (set == null || layer.FeatureClass == null)
                        continue;
                    IEnumIDs ids = set.IDs;
                    int id;
                    while ((id = ids.Next()) >= 0)
                    {
                        IFeature f = layer.FeatureClass.GetFeature(id);
                        if (f != null)
                            features.Add(f);
                    }
                }
                return new MapSelection(features);
            }
        }

        public int SelectionCount => AllLayers.OfType<IFeatureSelection>().Sum(l => l.SelectionSet?.Count ?? 0);

        public void SelectFeature(ILayer Layer, IFeature Feature)
        {
            if (Layer is IFeatureSelection selection && Feature != null)
            {
                selection.Add(Feature);
                OnSelectionChanged();
            }
        }

        public void ClearSelection()
        {
            foreach (IFeatureSelection layer in AllLayers.OfType<IFeatureSelection>())
                layer.Clear();
            OnSelectionChanged();
        }

        internal void OnSelectionChanged()
        {
            SelectionChanged?.Invoke();
            Invalidate();
        }

        // IActiveView: the map is its own view.
        public IMap FocusMap => this;

        public IEnvelope Extent
        {
            get => display.Transformation.VisibleBounds;
            set
            {
                if (value == null || value.IsEmpty)
                    return;
                hasExtent = true;
                display.Transformation.VisibleBounds = value;
            }
        }

        public IEnvelope FullExtent
        {
            get
            {
                IEnvelope full = null;
                foreach (ILayer layer in layers)
                    full = MapHelper.Union(full, layer.AreaOfInterest);
                return full ?? Extent;
            }
        }

        public IScreenDisplay ScreenDisplay => display;
        public IGraphicsContainer GraphicsContainer => this;

        /// <summary>
        /// Nothing is bound in this stub; the engine's Activate ties the view to the given window
        /// for drawing.
        /// </summary>
        public void Activate(int hWnd)
        {
        }

        void IActiveView.ContentsChanged()
        {
            ContentsChanged?.Invoke();
            Invalidate();
        }

        public void Refresh() => Invalidate();
        /// <summary>
        /// The phase, data and envelope are ignored, so the whole view is invalidated, whereas the
        /// engine redraws only the given phase within the given envelope.
        /// </summary>
        public void PartialRefresh(esriViewDrawPhase phase, object Data, IEnvelope envelope) => Invalidate();
        internal void Invalidate() => Invalidated?.Invoke();

        public void AddElement(IElement Element, int zorder)
        {
            Elements.Add(Element);
            Invalidate();
        }

        public void DeleteElement(IElement Element)
        {
            Elements.Remove(Element);
            Invalidate();
        }

        public void DeleteAllElements()
        {
            Elements.Clear();
            Invalidate();
        }

        private static ISpatialReference LayerSpatialReference(ILayer layer)
        {
            foreach (ILayer l in MapHelper.Flatten(new[] { layer }))
            {
                ISpatialReference sr = ((l as IFeatureLayer)?.FeatureClass as IGeoDataset)?.SpatialReference
                    ?? ((l as IRasterLayer)?.Raster as IGeoDataset)?.SpatialReference;
                if (MapHelper.IsKnown(sr))
                    return sr;
            }
            return null;
        }

        private static IEnumerable<ILayer> Members(ICompositeLayer group)
        {
            for (int i = 0; i < group.Count; i++)
                yield return group.get_Layer(i);
        }

        internal static void Attach(ILayer layer, MapClass map)
        {
            foreach (IMapMember member in MapHelper.Flatten(new[] { layer }).OfType<IMapMember>())
                member.Map = map;
        }
    }

    // A snapshot of the map's selected features.
    public class MapSelection : ISelection, IEnumFeature, IEnumFeatureSetup
    {
        private readonly List<IFeature> features;
        private int next;

        internal MapSelection(List<IFeature> features)
        {
            this.features = features;
        }

        /// <summary>
        /// AllFields is stored but has no effect here: the features come back as the feature
        /// class's GetFeature returned them, while in the engine it decides whether all fields are
        /// loaded.
        /// </summary>
        public bool AllFields { get; set; }
        public IFeature Next() => next < features.Count ? features[next++] : null;
        public void Reset() => next = 0;
    }
}
