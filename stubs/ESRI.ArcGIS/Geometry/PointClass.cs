// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the point coclass
// and its coclass-interface name (new Point()). A new point is empty (NaN coordinates).
using ESRI.ArcGIS.esriSystem;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    public class PointClass : GeometryBase, IPoint
    {
        public double X { get; set; } = double.NaN;
        public double Y { get; set; } = double.NaN;
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPoint;
        public override bool IsEmpty => double.IsNaN(X) || double.IsNaN(Y);
        internal override int Dimension => 0;

        public override IClone Clone() => new PointClass { X = X, Y = Y, SpatialReference = SpatialReference };

        internal override NtsGeometry ToNts() => IsEmpty ? GeometryBridge.Factory.CreatePoint() : GeometryBridge.Factory.CreatePoint(GeometryBridge.Coord(this));
    }

    public class Point : PointClass
    {
    }
}
