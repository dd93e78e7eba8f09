// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the parts of
// polylines (paths) and polygons (rings) as IGeometryCollection sees them. As in the engine,
// AddGeometry adds the part itself and get_Geometry returns the part itself, so editing a part
// edits the geometry; other geometries added are copied into a new part.
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class MultipartBase : PointCollectionBase, IGeometryCollection
    {
        internal readonly List<SinglePartBase> parts = new List<SinglePartBase>();

        internal abstract SinglePartBase NewPart();

        internal override List<List<Coordinate>> Parts => parts.Select(p => p.Points).ToList();

        internal override List<Coordinate> LastPart() => parts.Count == 0 ? NewLastPart() : parts[parts.Count - 1].Points;

        internal List<Coordinate> NewLastPart()
        {
            parts.Add(NewPart());
            return parts[parts.Count - 1].Points;
        }

        internal void AddPart(IEnumerable<Coordinate> coords) => InsertPart(parts.Count, coords.Select(c => c.Copy()));

        internal void InsertPart(int index, IEnumerable<Coordinate> coords)
        {
            var part = NewPart();
            part.Points.AddRange(coords);
            parts.Insert(index, part);
        }

        internal override void RemoveEmptyParts() => parts.RemoveAll(p => p.Points.Count == 0);

        internal override void CopyPartsFrom(PointCollectionBase source) => source.Parts.ForEach(AddPart);

        public int GeometryCount => parts.Count;
        public IndexedProperty<IGeometry> Geometry => new IndexedProperty<IGeometry>(get_Geometry);

        public IGeometry get_Geometry(int index)
        {
            parts[index].SpatialReference = SpatialReference;
            return parts[index];
        }

        public void AddGeometry(IGeometry inGeometry) => AddGeometry(inGeometry, null, null);

        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) => AddGeometry(inGeometry, before, after);

        // before / after are part indices; missing ones append.
        public void AddGeometry(IGeometry inGeometry, object before, object after)
        {
            var part = NewPart();
            if (part.GetType() == inGeometry.GetType())
                part = (SinglePartBase)inGeometry;
            else if (inGeometry is PointCollectionBase points)
                part.Points.AddRange(points.Parts.SelectMany(p => p).Select(c => c.Copy()));
            else
                part.Points.AddRange(((SegmentBase)inGeometry).Coords());
            parts.Insert(before is int b ? b : after is int a ? a + 1 : parts.Count, part);
        }
    }
}
