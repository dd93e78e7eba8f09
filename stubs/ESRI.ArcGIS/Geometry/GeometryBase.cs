// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: what every geometry
// shares. The topological, relational and proximity operators are computed by NetTopologySuite;
// their results come back as engine geometries in this geometry's spatial reference.
using System;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Operation.Overlay;
using NetTopologySuite.Operation.OverlayNG;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class GeometryBase : IGeometry, ITopologicalOperator2, IRelationalOperator, IProximityOperator, IClone
    {
        public ISpatialReference SpatialReference { get; set; }
        public abstract esriGeometryType GeometryType { get; }
        public abstract bool IsEmpty { get; }
        public abstract IClone Clone();

        internal abstract NtsGeometry ToNts();

        // 0 for points, 1 for curves, 2 for areas.
        internal abstract int Dimension { get; }

        internal double Tolerance => (SpatialReference as SpatialReferenceBase)?.Tolerance ?? 0.001;

        public virtual IEnvelope Envelope
        {
            get
            {
                var envelope = new EnvelopeClass { SpatialReference = SpatialReference };
                var e = ToNts().EnvelopeInternal;
                if (!e.IsNull)
                    envelope.PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
                return envelope;
            }
        }

        public void Project(ISpatialReference newReferenceSystem)
        {
            if (!SpatialReferenceBase.SameOrUnknown(SpatialReference, newReferenceSystem))
                throw new NotSupportedException("The stand-in projects only to the same or an unknown coordinate system.");
            SpatialReference = newReferenceSystem;
        }

        // Points and low-level geometries are simple as they are.
        public virtual void Simplify()
        {
        }

        public virtual IGeometry Boundary => Result(Nts().Boundary, Math.Max(Dimension - 1, 0));

        public IGeometry Buffer(double distance) => Result(Nts().Buffer(distance), 2);

        public IGeometry Union(IGeometry other) => Overlay(other, SpatialFunction.Union, Math.Max(Dimension, Dim(other)));

        public IGeometry Difference(IGeometry other) => Overlay(other, SpatialFunction.Difference, Dimension);

        // The result has the requested dimension (the lower of the two for no dimension). Points
        // where curves or boundaries meet are the 0-dimensional intersection of two curves or
        // areas; the shared boundary is the 1-dimensional intersection of two areas.
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension)
        {
            int dimension = resultDimension == esriGeometryDimension.esriGeometryNoDimension ? Math.Min(Dimension, Dim(other))
                : resultDimension == esriGeometryDimension.esriGeometry0Dimension ? 0
                : resultDimension == esriGeometryDimension.esriGeometry1Dimension ? 1 : 2;
            NtsGeometry a = Nts(), b = GeometryBridge.Operand(other);
            if (dimension < Math.Min(Dimension, Dim(other)))
            {
                a = Dimension == 2 ? a.Boundary : a;
                b = Dim(other) == 2 ? b.Boundary : b;
            }
            var result = OverlayNGRobust.Overlay(a, b, SpatialFunction.Intersection);
            if (dimension == 0)
                result = GeometryBridge.Factory.BuildGeometry(GeometryBridge.Flatten(result).SelectMany(g => g is LineString l
                    ? new NtsGeometry[] { l.StartPoint, l.EndPoint } : new[] { g }).ToList());
            return Result(result, dimension);
        }

        public bool Contains(IGeometry other) => Nts().Contains(GeometryBridge.Operand(other));
        public bool Within(IGeometry other) => Nts().Within(GeometryBridge.Operand(other));
        public bool Disjoint(IGeometry other) => Nts().Disjoint(GeometryBridge.Operand(other));
        public bool Touches(IGeometry other) => Nts().Touches(GeometryBridge.Operand(other));
        public bool Overlaps(IGeometry other) => Nts().Overlaps(GeometryBridge.Operand(other));
        public bool Crosses(IGeometry other) => Nts().Crosses(GeometryBridge.Operand(other));
        bool IRelationalOperator.Equals(IGeometry other) => Nts().EqualsTopologically(GeometryBridge.Operand(other));

        // The extension matters only beyond the ends of a curve; the code asks it of multipoints.
        public IPoint ReturnNearestPoint(IPoint p, esriSegmentExtension extension)
        {
            var nearest = DistanceOp.NearestPoints(Nts(), GeometryBridge.ToNts(p))[0];
            return new PointClass { X = nearest.X, Y = nearest.Y, SpatialReference = SpatialReference };
        }

        public double ReturnDistance(IGeometry other) => Nts().Distance(GeometryBridge.Operand(other));

        private NtsGeometry Nts() => GeometryBridge.Operand(this);

        private static int Dim(IGeometry geometry) => ((GeometryBase)geometry).Dimension;

        private IGeometry Overlay(IGeometry other, SpatialFunction function, int dimension) =>
            Result(OverlayNGRobust.Overlay(Nts(), GeometryBridge.Operand(other), function), dimension);

        private IGeometry Result(NtsGeometry result, int dimension) =>
            GeometryBridge.FromNts(dimension == 1 ? GeometryBridge.Merged(result) : result, SpatialReference, dimension);
    }
}
