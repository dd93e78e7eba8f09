// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the raster layer and
// the helper that makes layers from a dataset name.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class RasterLayerClass : IRasterLayer, ILayerGeneralProperties
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Valid => throw new NotImplementedException("stage 2");
        public double MinimumScale { get; set; }
        public double MaximumScale { get; set; }
        public IEnvelope AreaOfInterest => throw new NotImplementedException("stage 2");
        public string LayerDescription { get; set; }
        public IRaster Raster { get; private set; }
        public void CreateFromRaster(IRaster Raster) => throw new NotImplementedException("stage 2");
    }

    public class LayerFactoryHelperClass : ILayerFactoryHelper
    {
        public IEnumLayer CreateLayersFromName(IName Name) => throw new NotImplementedException("stage 2");
    }
}
