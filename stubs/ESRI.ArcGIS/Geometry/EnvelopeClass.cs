// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the envelope coclass.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public class EnvelopeClass : IEnvelope, IClone
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
        public double Width { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public double Height { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryEnvelope;
        public IEnvelope Envelope => throw new NotImplementedException("stage 2");
        public bool IsEmpty => throw new NotImplementedException("stage 2");
        public void Project(ISpatialReference newReferenceSystem) => throw new NotImplementedException("stage 2");
        public void PutCoords(double XMin, double YMin, double XMax, double YMax) => throw new NotImplementedException("stage 2");
        public void CenterAt(IPoint p) => throw new NotImplementedException("stage 2");
        public void Expand(double dx, double dy, bool asRatio) => throw new NotImplementedException("stage 2");
        public IClone Clone() => throw new NotImplementedException("stage 2");
    }
}
