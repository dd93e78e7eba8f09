// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the geometry bag
// (it holds the geometries added to it, not copies) and the geometry factory that builds one
// geometry from an enumerator.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    public class GeometryBagClass : GeometryBase, GeometryBag
    {
        private readonly List<IGeometry> geometries = new List<IGeometry>();
        private int next;

        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryBag;
        public override bool IsEmpty => geometries.All(g => g.IsEmpty);
        internal override int Dimension => geometries.Select(g => ((GeometryBase)g).Dimension).DefaultIfEmpty(0).Max();

        public int GeometryCount => geometries.Count;
        public IndexedProperty<IGeometry> Geometry => new IndexedProperty<IGeometry>(get_Geometry);
        public IGeometry get_Geometry(int index) => geometries[index];
        public void AddGeometry(IGeometry inGeometry) => geometries.Add(inGeometry);
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) => AddGeometry(inGeometry, before, after);

        // before / after are indices in the bag; missing ones append.
        public void AddGeometry(IGeometry inGeometry, object before, object after) =>
            geometries.Insert(before is int b ? b : after is int a ? a + 1 : geometries.Count, inGeometry);

        public IGeometry Next() => next < geometries.Count ? geometries[next++] : null;
        public void Reset() => next = 0;

        public override IClone Clone()
        {
            var copy = new GeometryBagClass { SpatialReference = SpatialReference };
            copy.geometries.AddRange(geometries.Select(g => (IGeometry)((IClone)g).Clone()));
            return copy;
        }

        internal override NtsGeometry ToNts() => GeometryBridge.Factory.BuildGeometry(geometries.Select(GeometryBridge.ToNts).ToList());
    }

    public class GeometryEnvironmentClass : IGeometryFactory
    {
        // One geometry holding the parts (or points) of all geometries of the enumerator, of the
        // kind of the first: polygon, polyline, or multipoint for points.
        public IGeometry CreateGeometryFromEnumerator(IEnumGeometry enumGeometry)
        {
            PointCollectionBase result = null;
            enumGeometry.Reset();
            for (var geometry = enumGeometry.Next(); geometry != null; geometry = enumGeometry.Next())
            {
                if (result == null)
                {
                    result = geometry is PolygonClass ? new PolygonClass() : geometry is PolylineClass ? (PointCollectionBase)new PolylineClass() : new MultipointClass();
                    result.SpatialReference = geometry.SpatialReference;
                }
                if (result is MultipartBase multipart)
                    ((PointCollectionBase)geometry).Parts.ForEach(multipart.AddPart);
                else if (geometry is PointClass point)
                    result.AddPoint(point);
                else
                    result.AddPointCollection((IPointCollection)geometry);
            }
            return result;
        }
    }
}
