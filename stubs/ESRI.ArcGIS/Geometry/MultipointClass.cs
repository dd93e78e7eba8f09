// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the multipoint coclass.
using System.Linq;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    public class MultipointClass : SinglePartBase, IMultipoint
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryMultipoint;
        internal override int Dimension => 0;

        // Identical points are removed.
        public override void Simplify()
        {
            var distinct = Points.GroupBy(c => (c.X, c.Y)).Select(g => g.First()).ToList();
            Points.Clear();
            Points.AddRange(distinct);
        }

        internal override NtsGeometry ToNts() => GeometryBridge.Factory.CreateMultiPointFromCoords(Points.Select(c => c.Copy()).ToArray());
    }
}
