// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the polygon
// coclass and its coclass-interface name (new Polygon()). As in the engine, clockwise rings are
// exterior and counter-clockwise rings are holes (a ring alone, or rings all of one orientation,
// are exterior), each hole belonging to the smallest exterior ring around it.
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries.Utilities;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    public class PolygonClass : MultipartBase, IPolygon4, ISegmentCollection, IArea
    {
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPolygon;
        internal override int Dimension => 2;

        internal override SinglePartBase NewPart() => new RingClass();

        // Exterior rings count positive, holes negative.
        public double Area => parts.Sum(r => ((RingClass)r).Area);

        public void Close()
        {
            foreach (var points in Parts.Where(p => p.Count > 1 && !p[0].Equals2D(p[p.Count - 1])))
                points.Add(points[0].Copy());
        }

        public int ExteriorRingCount => Shells().Count;

        public IGeometryBag ExteriorRingBag => Bag(Shells().Select(s => s.Item1));

        public IGeometryBag get_InteriorRingBag(IRing exteriorRing) => Bag(Shells().Where(s => s.Item1 == exteriorRing).SelectMany(s => s.Item2));

        // Self-intersections resolved, overlapping rings merged, collapsed rings dropped, rings
        // oriented as the engine orients them.
        public override void Simplify()
        {
            var simple = GeometryBridge.FromNts(GeometryFixer.Fix(ToNts()), SpatialReference, 2);
            parts.Clear();
            parts.AddRange(((MultipartBase)simple).parts);
        }

        // Each ring that keeps a from point of the rings before simplifying starts there again.
        public void SimplifyPreserveFromTo()
        {
            var starts = Parts.Where(p => p.Count > 0).Select(p => p[0]).ToList();
            Simplify();
            foreach (var points in Parts)
            {
                var open = points.Take(points.Count - 1).ToList();
                int i = open.FindIndex(c => starts.Any(s => s.Distance(c) <= Tolerance));
                if (i <= 0)
                    continue;
                points.Clear();
                points.AddRange(open.Skip(i).Concat(open.Take(i)));
                points.Add(points[0].Copy());
            }
        }

        public override IGeometry Boundary
        {
            get
            {
                var boundary = new PolylineClass { SpatialReference = SpatialReference };
                foreach (RingClass ring in parts.Where(r => r.Points.Count > 1))
                    boundary.AddPart(ring.Closed);
                return boundary;
            }
        }

        internal override NtsGeometry ToNts()
        {
            var f = GeometryBridge.Factory;
            var polygons = Shells().Select(s => f.CreatePolygon(f.CreateLinearRing(s.Item1.Closed.Select(c => c.Copy()).ToArray()),
                s.Item2.Select(h => f.CreateLinearRing(h.Closed.Select(c => c.Copy()).ToArray())).ToArray())).ToArray();
            return polygons.Length == 1 ? polygons[0] : polygons.Length == 0 ? f.CreatePolygon() : (NtsGeometry)f.CreateMultiPolygon(polygons);
        }

        // The exterior rings, each with its holes (rings of fewer than three vertices are left out).
        private List<Tuple<RingClass, List<RingClass>>> Shells()
        {
            var rings = parts.Cast<RingClass>().Where(r => r.Closed.Count >= 4).ToList();
            bool byOrientation = rings.Count > 1 && rings.Any(r => r.Area > 0);
            var shells = rings.Where(r => !byOrientation || r.Area > 0).Select(r => Tuple.Create(r, new List<RingClass>())).ToList();
            foreach (var hole in rings.Where(r => byOrientation && r.Area <= 0))
            {
                var owner = shells.Where(s => PointLocation.IsInRing(hole.Points[0], s.Item1.Closed.ToArray())).OrderBy(s => s.Item1.Area).FirstOrDefault();
                if (owner == null)
                    shells.Add(Tuple.Create(hole, new List<RingClass>()));
                else
                    owner.Item2.Add(hole);
            }
            return shells;
        }

        private IGeometryBag Bag(IEnumerable<RingClass> rings)
        {
            var bag = new GeometryBagClass { SpatialReference = SpatialReference };
            foreach (var ring in rings)
                bag.AddGeometry(ring);
            return bag;
        }
    }

    public class Polygon : PolygonClass
    {
    }
}
