// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the group layer, an
// ordered list of layers (index 0 on top) that hides and shows them together.
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class GroupLayerClass : IGroupLayer, ICompositeLayer, ILayerGeneralProperties, IMapMember
    {
        private readonly List<ILayer> layers = new List<ILayer>();
        private MapClass map;

        // Members of a group in a map belong to that map too.
        MapClass IMapMember.Map
        {
            get => map;
            set => map = value;
        }

        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Valid => true;
        public double MinimumScale { get; set; }
        public double MaximumScale { get; set; }
        public string LayerDescription { get; set; }

        public IEnvelope AreaOfInterest
        {
            get
            {
                IEnvelope extent = null;
                foreach (ILayer layer in layers)
                    extent = MapHelper.Union(extent, layer.AreaOfInterest);
                return extent;
            }
        }

        public int Count => layers.Count;
        public IndexedProperty<ILayer> Layer => new IndexedProperty<ILayer>(get_Layer);
        public ILayer get_Layer(int Index) => layers[Index];

        public void Add(ILayer Layer)
        {
            layers.Add(Layer);
            MapClass.Attach(Layer, map);
            map?.Invalidate();
        }

        public void Delete(ILayer Layer)
        {
            if (layers.Remove(Layer))
                map?.Invalidate();
        }
    }
}
