// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the point coclass
// and its coclass-interface name (new Point()).
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public class PointClass : IPoint, ITopologicalOperator2, IProximityOperator, IClone
    {
        public double X { get; set; }
        public double Y { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryPoint;
        public IEnvelope Envelope => throw new NotImplementedException("stage 2");
        public bool IsEmpty => throw new NotImplementedException("stage 2");
        public void Project(ISpatialReference newReferenceSystem) => throw new NotImplementedException("stage 2");

        public IGeometry Boundary => throw new NotImplementedException("stage 2");
        public IGeometry Buffer(double distance) => throw new NotImplementedException("stage 2");
        public IGeometry Difference(IGeometry other) => throw new NotImplementedException("stage 2");
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) => throw new NotImplementedException("stage 2");
        public void Simplify() => throw new NotImplementedException("stage 2");
        public IGeometry Union(IGeometry other) => throw new NotImplementedException("stage 2");
        public IPoint ReturnNearestPoint(IPoint p, esriSegmentExtension extension) => throw new NotImplementedException("stage 2");
        public IClone Clone() => throw new NotImplementedException("stage 2");
    }

    public class Point : PointClass
    {
    }
}
