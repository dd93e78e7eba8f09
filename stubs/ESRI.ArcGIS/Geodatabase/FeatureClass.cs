// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: the feature
// class (the code casts layers' classes to this type).
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class FeatureClass : IFeatureClass, IDataset, IGeoDataset, ITable
    {
        public string Name => throw new NotImplementedException("stage 2");
        public string BrowseName => throw new NotImplementedException("stage 2");
        public IWorkspace Workspace => throw new NotImplementedException("stage 2");
        public IName FullName => throw new NotImplementedException("stage 2");
        public ISpatialReference SpatialReference => throw new NotImplementedException("stage 2");

        public IFields Fields => throw new NotImplementedException("stage 2");
        public string OIDFieldName => throw new NotImplementedException("stage 2");
        public string AliasName => throw new NotImplementedException("stage 2");
        public int FindField(string Name) => throw new NotImplementedException("stage 2");

        public esriGeometryType ShapeType => throw new NotImplementedException("stage 2");
        public esriFeatureType FeatureType => throw new NotImplementedException("stage 2");
        public IFeatureDataset FeatureDataset => throw new NotImplementedException("stage 2");
        public IFeature CreateFeature() => throw new NotImplementedException("stage 2");
        public IFeatureBuffer CreateFeatureBuffer() => throw new NotImplementedException("stage 2");
        public IFeature GetFeature(int ID) => throw new NotImplementedException("stage 2");
        public int FeatureCount(IQueryFilter QueryFilter) => throw new NotImplementedException("stage 2");
        public IFeatureCursor Search(IQueryFilter filter, bool Recycling) => throw new NotImplementedException("stage 2");
        public IFeatureCursor Update(IQueryFilter filter, bool Recycling) => throw new NotImplementedException("stage 2");
        public IFeatureCursor Insert(bool useBuffering) => throw new NotImplementedException("stage 2");

        ICursor ITable.Search(IQueryFilter QueryFilter, bool Recycling) => throw new NotImplementedException("stage 2");
        public int RowCount(IQueryFilter QueryFilter) => throw new NotImplementedException("stage 2");
        public void DeleteSearchedRows(IQueryFilter QueryFilter) => throw new NotImplementedException("stage 2");
    }
}
