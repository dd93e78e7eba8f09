// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the geometry bag
// and the geometry factory that builds one geometry from an enumerator.
using System;

namespace ESRI.ArcGIS.Geometry
{
    public class GeometryBagClass : GeometryBag
    {
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryBag;
        public IEnvelope Envelope => throw new NotImplementedException("stage 2");
        public bool IsEmpty => throw new NotImplementedException("stage 2");
        public void Project(ISpatialReference newReferenceSystem) => throw new NotImplementedException("stage 2");

        public int GeometryCount => throw new NotImplementedException("stage 2");
        public IndexedProperty<IGeometry> Geometry => new IndexedProperty<IGeometry>(get_Geometry);
        public IGeometry get_Geometry(int index) => throw new NotImplementedException("stage 2");
        public void AddGeometry(IGeometry inGeometry) => throw new NotImplementedException("stage 2");
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) => throw new NotImplementedException("stage 2");
        public void AddGeometry(IGeometry inGeometry, object before, object after) => throw new NotImplementedException("stage 2");

        public IGeometry Next() => throw new NotImplementedException("stage 2");
        public void Reset() => throw new NotImplementedException("stage 2");
    }

    public class GeometryEnvironmentClass : IGeometryFactory
    {
        public IGeometry CreateGeometryFromEnumerator(IEnumGeometry enumGeometry) => throw new NotImplementedException("stage 2");
    }
}
