// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the raster layer (it
// holds its raster and, when known, the folder and file it came from; it is not drawn) and the
// helper that makes layers from a dataset name.
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class RasterLayerClass : IRasterLayer, ILayerGeneralProperties
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Valid => Raster != null;
        public double MinimumScale { get; set; }
        public double MaximumScale { get; set; }
        public IEnvelope AreaOfInterest => null;
        public string LayerDescription { get; set; }
        public IRaster Raster { get; private set; }
        internal string SourceFolder { get; set; }
        internal string SourceName { get; set; }

        public void CreateFromRaster(IRaster Raster)
        {
            this.Raster = Raster;
            if (Raster is IDataset dataset)
                SetSource(dataset);
        }

        internal void SetSource(IDataset dataset)
        {
            SourceFolder = dataset.Workspace?.PathName;
            SourceName = dataset.Name;
            if (Name == null)
                Name = dataset.Name;
        }
    }

    public class LayerFactoryHelperClass : ILayerFactoryHelper
    {
        // A feature class gives a feature layer named after its alias; a raster dataset a raster
        // layer over its default raster.
        public IEnumLayer CreateLayersFromName(IName Name)
        {
            List<ILayer> layers = new List<ILayer>();
            object dataset = Name.Open();
            if (dataset is IFeatureClass featureClass)
            {
                string name = featureClass.AliasName;
                layers.Add(new FeatureLayerClass { FeatureClass = featureClass, Name = string.IsNullOrEmpty(name) ? (featureClass as IDataset)?.Name : name });
            }
            else if (dataset is IRasterDataset raster)
            {
                RasterLayerClass layer = new RasterLayerClass();
                layer.CreateFromRaster(raster.CreateDefaultRaster());
                if (raster is IDataset source)
                    layer.SetSource(source);
                layers.Add(layer);
            }
            return new EnumLayerClass(layers);
        }
    }
}
