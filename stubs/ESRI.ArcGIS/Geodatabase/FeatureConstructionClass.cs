// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: polygon
// construction from lines, and the enumerator over the shapes of a selection.
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class FeatureConstructionClass : IFeatureConstruction
    {
        public void AutoCompleteFromGeometries(IFeatureClass pFeatureClass, IEnvelope processingBounds, IEnumGeometry pGeometries,
            IInvalidArea invalidArea, double clusterTolerance, IWorkspace selectionWorkspace, out ISelectionSet ppRowSet)
            => throw new NotImplementedException("stage 2");
    }

    public class EnumFeatureGeometryClass : IEnumGeometryBind, IEnumGeometry
    {
        public void BindGeometrySource(IQueryFilter outputFilter, object Source) => throw new NotImplementedException("stage 2");
        public IGeometry Next() => throw new NotImplementedException("stage 2");
        public void Reset() => throw new NotImplementedException("stage 2");
    }
}
