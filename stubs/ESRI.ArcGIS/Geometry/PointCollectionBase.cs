// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the members that
// the multi-vertex geometries (polyline, polygon, path, ring, multipoint) share.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class PointCollectionBase : IGeometry, IPointCollection, ISegmentCollection, IGeometryCollection,
        ITopologicalOperator2, IProximityOperator, IHitTest, IClone
    {
        public ISpatialReference SpatialReference { get; set; }
        public abstract esriGeometryType GeometryType { get; }
        public IEnvelope Envelope => throw new NotImplementedException("stage 2");
        public bool IsEmpty => throw new NotImplementedException("stage 2");
        public void Project(ISpatialReference newReferenceSystem) => throw new NotImplementedException("stage 2");

        public int PointCount => throw new NotImplementedException("stage 2");
        public IndexedProperty<IPoint> Point => new IndexedProperty<IPoint>(get_Point);
        public IPoint get_Point(int i) => throw new NotImplementedException("stage 2");
        public void AddPoint(IPoint inPoint) => throw new NotImplementedException("stage 2");
        public void AddPoint(IPoint inPoint, ref object before, ref object after) => throw new NotImplementedException("stage 2");
        public void AddPoint(IPoint inPoint, object before, object after) => throw new NotImplementedException("stage 2");
        public void AddPointCollection(IPointCollection newPoints) => throw new NotImplementedException("stage 2");
        public void InsertPointCollection(int index, IPointCollection newPoints) => throw new NotImplementedException("stage 2");
        public void UpdatePoint(int i, IPoint p) => throw new NotImplementedException("stage 2");
        public void RemovePoints(int index, int count) => throw new NotImplementedException("stage 2");

        public IndexedProperty<ISegment> Segment => new IndexedProperty<ISegment>(get_Segment);
        public ISegment get_Segment(int i) => throw new NotImplementedException("stage 2");
        public void AddSegment(ISegment inSegment) => throw new NotImplementedException("stage 2");
        public void AddSegment(ISegment inSegment, ref object before, ref object after) => throw new NotImplementedException("stage 2");

        public int GeometryCount => throw new NotImplementedException("stage 2");
        public IndexedProperty<IGeometry> Geometry => new IndexedProperty<IGeometry>(get_Geometry);
        public IGeometry get_Geometry(int index) => throw new NotImplementedException("stage 2");
        public void AddGeometry(IGeometry inGeometry) => throw new NotImplementedException("stage 2");
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) => throw new NotImplementedException("stage 2");
        public void AddGeometry(IGeometry inGeometry, object before, object after) => throw new NotImplementedException("stage 2");

        public IPoint FromPoint { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public IPoint ToPoint { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public double Length => throw new NotImplementedException("stage 2");
        public bool IsClosed => throw new NotImplementedException("stage 2");
        public void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out ICurve outSubcurve) => throw new NotImplementedException("stage 2");
        public void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint) => throw new NotImplementedException("stage 2");
        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide) => throw new NotImplementedException("stage 2");
        public void SplitAtPoint(IPoint splitPoint, bool projectOnto, bool createPart, out bool SplitHappened,
            out int newPartIndex, out int newSegmentIndex) => throw new NotImplementedException("stage 2");
        public bool Reshape(IPath reshapePath) => throw new NotImplementedException("stage 2");

        public IGeometry Boundary => throw new NotImplementedException("stage 2");
        public IGeometry Buffer(double distance) => throw new NotImplementedException("stage 2");
        public IGeometry Difference(IGeometry other) => throw new NotImplementedException("stage 2");
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) => throw new NotImplementedException("stage 2");
        public void Simplify() => throw new NotImplementedException("stage 2");
        public IGeometry Union(IGeometry other) => throw new NotImplementedException("stage 2");
        public IPoint ReturnNearestPoint(IPoint p, esriSegmentExtension extension) => throw new NotImplementedException("stage 2");
        public bool HitTest(IPoint QueryPoint, double searchRadius, esriGeometryHitPartType geometryPart, IPoint hitPoint,
            ref double hitDistance, ref int hitPartIndex, ref int hitSegmentIndex, ref bool bRightSide) => throw new NotImplementedException("stage 2");
        public IClone Clone() => throw new NotImplementedException("stage 2");
    }
}
