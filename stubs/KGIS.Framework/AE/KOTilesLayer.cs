// Stand-in for the host platform (KGIS.Framework.AE), written for this project: the layer of a
// .kotiles tile package.
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.AE
{
    public class KOTilesLayer : ILayer
    {
        public static KOTilesLayer CreateInstance(string path) => throw new NotImplementedException("stage 2");

        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Valid => throw new NotImplementedException("stage 2");
        public double MinimumScale { get; set; }
        public double MaximumScale { get; set; }
        public IEnvelope AreaOfInterest => throw new NotImplementedException("stage 2");
    }
}
