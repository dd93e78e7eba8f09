// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: what the map, its
// layers, the controls and the editor share: walking layer trees, envelopes, search shapes
// (through NetTopologySuite) and feature cursors as sequences.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Carto
{
    internal static class MapHelper
    {
        // Layers in drawing-list order, each group before its members.
        internal static IEnumerable<ILayer> Flatten(IEnumerable<ILayer> layers)
        {
            foreach (ILayer layer in layers)
            {
                yield return layer;
                if (layer is ICompositeLayer group)
                    for (int i = 0; i < group.Count; i++)
                        foreach (ILayer inner in Flatten(new[] { group.get_Layer(i) }))
                            yield return inner;
            }
        }

        // Feature layers shown at the map's scale (in visible groups, within their scale range).
        internal static IEnumerable<IFeatureLayer> VisibleFeatureLayers(IMap map)
        {
            List<ILayer> top = new List<ILayer>();
            for (int i = 0; i < map.LayerCount; i++)
                top.Add(map.get_Layer(i));
            return Visible(top, map.MapScale);
        }

        private static IEnumerable<IFeatureLayer> Visible(IEnumerable<ILayer> layers, double scale)
        {
            foreach (ILayer layer in layers)
            {
                if (!layer.Visible || (layer.MinimumScale != 0 && layer.MinimumScale <= scale) || (layer.MaximumScale != 0 && layer.MaximumScale >= scale))
                    continue;
                if (layer is ICompositeLayer group)
                {
                    List<ILayer> members = new List<ILayer>();
                    for (int i = 0; i < group.Count; i++)
                        members.Add(group.get_Layer(i));
                    foreach (IFeatureLayer inner in Visible(members, scale))
                        yield return inner;
                }
                else if (layer is IFeatureLayer feature && feature.FeatureClass != null)
                    yield return feature;
            }
        }

        internal static bool IsKnown(ISpatialReference sr) => sr != null && sr.Name != "Unknown";

        internal static IEnvelope Copy(IEnvelope e)
        {
            return e == null ? null : new EnvelopeClass { XMin = e.XMin, YMin = e.YMin, XMax = e.XMax, YMax = e.YMax, SpatialReference = e.SpatialReference };
        }

        // The union of two envelopes; a null or empty one is left out.
        internal static IEnvelope Union(IEnvelope a, IEnvelope b)
        {
            if (a == null || a.IsEmpty)
                return Copy(b == null || b.IsEmpty ? null : b);
            if (b == null || b.IsEmpty)
                return Copy(a);
            return new EnvelopeClass
            {
                XMin = System.Math.Min(a.XMin, b.XMin), YMin = System.Math.Min(a.YMin, b.YMin),
                XMax = System.Math.Max(a.XMax, b.XMax), YMax = System.Math.Max(a.YMax, b.YMax),
                SpatialReference = a.SpatialReference
            };
        }

        internal static Nts.Geometry ToNts(IGeometry g)
        {
            return g is IEnvelope e
                ? new Nts.GeometryFactory().ToGeometry(new Nts.Envelope(e.XMin, e.XMax, e.YMin, e.YMax))
                : GeometryBridge.ToNts(g);
        }

        // The geometry a search intersects: the given one, grown by the tolerance (map units).
        internal static IGeometry SearchShape(IGeometry g, double tolerance)
        {
            if (tolerance <= 0 && !(g is IEnvelope))
                return g;
            Nts.Geometry nts = ToNts(g);
            return GeometryBridge.FromNts(tolerance > 0 ? nts.Buffer(tolerance) : nts, g.SpatialReference);
        }

        internal static IEnumerable<IFeature> Features(IFeatureCursor cursor)
        {
            IFeature f;
            while (cursor != null && (f = cursor.NextFeature()) != null)
                yield return f;
        }

        internal static IEnumerable<IFeature> Intersecting(IFeatureLayer layer, IGeometry shape)
        {
            ISpatialFilter filter = new SpatialFilterClass { Geometry = shape, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects };
            return Features(layer.Search(filter, false));
        }
    }

    public class EnumLayerClass : IEnumLayer
    {
        private readonly List<ILayer> layers;
        private int next;

        internal EnumLayerClass(IEnumerable<ILayer> layers)
        {
            this.layers = new List<ILayer>(layers);
        }

        public ILayer Next() => next < layers.Count ? layers[next++] : null;
        public void Reset() => next = 0;
    }
}
