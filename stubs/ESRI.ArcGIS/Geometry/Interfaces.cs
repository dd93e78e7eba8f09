// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the interfaces its
// code calls, with the engine's inheritance. Indexed properties are a property with an indexer
// plus the get_X method; optional ref arguments are overloads.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReference
    {
        string Name { get; }
        void GetDomain(out double XMin, out double XMax, out double YMin, out double YMax);
    }

    public interface IESRISpatialReferenceGEN
    {
        void ExportToESRISpatialReference(out string buffer, out int bytes);
    }

    public interface IProjectedCoordinateSystem : ISpatialReference
    {
    }

    public interface IGeographicCoordinateSystem : ISpatialReference
    {
    }

    public interface IUnknownCoordinateSystem : ISpatialReference
    {
    }

    public interface IGeometry
    {
        IEnvelope Envelope { get; }
        esriGeometryType GeometryType { get; }
        bool IsEmpty { get; }
        ISpatialReference SpatialReference { get; set; }
        void Project(ISpatialReference newReferenceSystem);
    }

    /// <summary>
    /// The engine's IPoint also carries Z, M and ID and methods such as PutCoords and QueryCoords,
    /// but this stub declares only X and Y.
    /// </summary>
    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
    }

    public interface IMultipoint : IGeometry
    {
    }

    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }
        double YMin { get; set; }
        double XMax { get; set; }
        double YMax { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        void PutCoords(double XMin, double YMin, double XMax, double YMax);
        void CenterAt(IPoint p);
        void Expand(double dx, double dy, bool asRatio);
    }

    public interface ICurve : IGeometry
    {
        IPoint FromPoint { get; set; }
        IPoint ToPoint { get; set; }
        double Length { get; }
        bool IsClosed { get; }
        void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out ICurve outSubcurve);
        void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint);
        void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide);
    }

    public interface ISegment : ICurve
    {
    }

    /// <summary>
    /// ILine and ICircularArc are empty here, whereas the engine gives them members of their own,
    /// such as PutCoords on a line and Radius and CenterPoint on an arc.
    /// </summary>
    public interface ILine : ISegment
    {
    }

    public interface ICircularArc : ISegment
    {
    }

    public interface IConstructCircularArc
    {
        void ConstructThreePointArc(IPoint from, IPoint middle, IPoint to);
    }

    public interface IPath : ICurve
    {
    }

    public interface IRing : ICurve
    {
        bool Reshape(IPath reshapePath);
    }

    public interface IPolycurve : ICurve
    {
        void SplitAtPoint(IPoint splitPoint, bool projectOnto, bool createPart, out bool SplitHappened,
            out int newPartIndex, out int newSegmentIndex);
    }

    public interface IPolyline : IPolycurve
    {
        bool Reshape(IPath reshapePath);
        void SimplifyNetwork();
    }

    public interface IPolygon : IPolycurve
    {
        int ExteriorRingCount { get; }
        void Close();
        void SimplifyPreserveFromTo();
    }

    public interface IPolygon2 : IPolygon
    {
    }

    public interface IPolygon3 : IPolygon2
    {
    }

    public interface IPolygon4 : IPolygon3
    {
        IGeometryBag ExteriorRingBag { get; }
        IGeometryBag get_InteriorRingBag(IRing exteriorRing);
    }

    public interface IArea
    {
        double Area { get; }
    }

    public interface IPointCollection
    {
        int PointCount { get; }
        IndexedProperty<IPoint> Point { get; }
        IPoint get_Point(int i);
        void AddPoint(IPoint inPoint);
        void AddPoint(IPoint inPoint, ref object before, ref object after);
        void AddPoint(IPoint inPoint, object before, object after);
        void AddPointCollection(IPointCollection newPoints);
        void InsertPointCollection(int index, IPointCollection newPoints);
        void UpdatePoint(int i, IPoint p);
        void RemovePoints(int index, int count);
    }

    public interface ISegmentCollection
    {
        IndexedProperty<ISegment> Segment { get; }
        ISegment get_Segment(int i);
        void AddSegment(ISegment inSegment);
        void AddSegment(ISegment inSegment, ref object before, ref object after);
    }

    public interface IGeometryCollection
    {
        int GeometryCount { get; }
        IndexedProperty<IGeometry> Geometry { get; }
        IGeometry get_Geometry(int index);
        void AddGeometry(IGeometry inGeometry);
        void AddGeometry(IGeometry inGeometry, ref object before, ref object after);
        void AddGeometry(IGeometry inGeometry, object before, object after);
    }

    public interface IEnumGeometry
    {
        IGeometry Next();
        void Reset();
    }

    public interface IGeometryBag : IGeometry
    {
    }

    // The coclass interface of GeometryBagClass (the code casts ring bags to it).
    public interface GeometryBag : IGeometryBag, IGeometryCollection, IEnumGeometry
    {
    }

    public interface IGeometryFactory
    {
        IGeometry CreateGeometryFromEnumerator(IEnumGeometry enumGeometry);
    }

    /// <summary>
    /// The engine's ITopologicalOperator also has Clip, Cut, ConvexHull and SymmetricDifference,
    /// which this stub does not declare.
    /// </summary>
    public interface ITopologicalOperator
    {
        IGeometry Boundary { get; }
        IGeometry Buffer(double distance);
        IGeometry Difference(IGeometry other);
        IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
        void Simplify();
        IGeometry Union(IGeometry other);
    }

    public interface ITopologicalOperator2 : ITopologicalOperator
    {
    }

    public interface IProximityOperator
    {
        IPoint ReturnNearestPoint(IPoint p, esriSegmentExtension extension);
        double ReturnDistance(IGeometry other);
    }

    public interface IRelationalOperator
    {
        bool Contains(IGeometry other);
        bool Within(IGeometry other);
        bool Disjoint(IGeometry other);
        bool Touches(IGeometry other);
        bool Overlaps(IGeometry other);
        bool Crosses(IGeometry other);
        bool Equals(IGeometry other);
    }

    public interface IHitTest
    {
        bool HitTest(IPoint QueryPoint, double searchRadius, esriGeometryHitPartType geometryPart, IPoint hitPoint,
            ref double hitDistance, ref int hitPartIndex, ref int hitSegmentIndex, ref bool bRightSide);
    }
}
