// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: query and
// spatial filters (they only hold the query; cursors evaluate it).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
    }

    public class SpatialFilterClass : ISpatialFilter
    {
        public string WhereClause { get; set; }
        public IGeometry Geometry { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
    }
}
