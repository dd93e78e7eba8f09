// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the bridge between
// the stand-in's geometries and NetTopologySuite, which the other stand-in areas (and the platform
// stand-in, hence InternalsVisibleTo) use too. Part structure is kept both ways: a polygon's rings
// (exterior clockwise, holes counter-clockwise, as the engine orients them), a polyline's paths.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Linemerge;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using NtsPoint = NetTopologySuite.Geometries.Point;
using NtsPolygon = NetTopologySuite.Geometries.Polygon;

[assembly: InternalsVisibleTo("KGIS.Framework")]

namespace ESRI.ArcGIS.Geometry
{
    internal static class GeometryBridge
    {
        internal static readonly GeometryFactory Factory = new GeometryFactory();

        internal static NtsGeometry ToNts(IGeometry geometry) => geometry == null ? null : ((GeometryBase)geometry).ToNts();

        // Polygonal -> PolygonClass, lineal -> PolylineClass, point -> PointClass, multipoint ->
        // MultipointClass; a mixed collection -> GeometryBagClass.
        internal static IGeometry FromNts(NtsGeometry geometry, ISpatialReference spatialReference)
        {
            switch (geometry)
            {
                case null: return null;
                case NtsPoint p: return p.IsEmpty ? new PointClass { SpatialReference = spatialReference } : new PointClass { X = p.X, Y = p.Y, SpatialReference = spatialReference };
                case MultiPoint _: return FromNts(geometry, spatialReference, 0);
                case ILineal _: return FromNts(geometry, spatialReference, 1);
                case IPolygonal _: return FromNts(geometry, spatialReference, 2);
            }
            var members = Flatten(geometry).ToList();
            var dimensions = members.Select(g => (int)g.Dimension).Distinct().ToList();
            if (dimensions.Count == 1)
                return FromNts(geometry, spatialReference, dimensions[0]);
            var bag = new GeometryBagClass { SpatialReference = spatialReference };
            foreach (var member in members)
                bag.AddGeometry(FromNts(member, spatialReference));
            return bag;
        }

        // The members of the given dimension, as the engine geometry of that dimension (the form
        // the topological operators return their results in).
        internal static GeometryBase FromNts(NtsGeometry geometry, ISpatialReference spatialReference, int dimension)
        {
            var members = Flatten(geometry).Where(g => !g.IsEmpty && (int)g.Dimension == dimension);
            if (dimension == 0)
            {
                var multipoint = new MultipointClass { SpatialReference = spatialReference };
                multipoint.Points.AddRange(members.Select(g => g.Coordinate.Copy()));
                return multipoint;
            }
            if (dimension == 1)
            {
                var polyline = new PolylineClass { SpatialReference = spatialReference };
                foreach (LineString line in members)
                    polyline.AddPart(line.Coordinates);
                return polyline;
            }
            var polygon = new PolygonClass { SpatialReference = spatialReference };
            foreach (NtsPolygon p in members)
            {
                polygon.AddPart(Oriented(p.Shell.Coordinates, true));
                foreach (var hole in p.Holes)
                    polygon.AddPart(Oriented(hole.Coordinates, false));
            }
            return polygon;
        }

        // An operand of NetTopologySuite's operators: polygons that are not simple are fixed first
        // (the engine's operators expect simple input; NetTopologySuite's fail on invalid rings).
        internal static NtsGeometry Operand(IGeometry geometry)
        {
            var g = ToNts(geometry);
            return g is IPolygonal && !g.IsValid ? GeometryFixer.Fix(g) : g;
        }

        // Lines joined where they meet end to end, as the engine's results have them.
        internal static NtsGeometry Merged(NtsGeometry lines)
        {
            var merger = new LineMerger();
            merger.Add(lines);
            return Factory.BuildGeometry(merger.GetMergedLineStrings());
        }

        // Clockwise (positive signed area) for an exterior ring, counter-clockwise for a hole.
        internal static Coordinate[] Oriented(Coordinate[] ring, bool clockwise)
        {
            var copy = ring.Select(c => c.Copy()).ToArray();
            if (NetTopologySuite.Algorithm.Area.OfRingSigned(copy) > 0 != clockwise)
                System.Array.Reverse(copy);
            return copy;
        }

        internal static IEnumerable<NtsGeometry> Flatten(NtsGeometry geometry)
        {
            if (geometry is GeometryCollection collection)
                return collection.Geometries.SelectMany(Flatten);
            return new[] { geometry };
        }

        internal static Coordinate Coord(IPoint point) => new Coordinate(point.X, point.Y);

        // WKT of a .prj file; null or empty gives the unknown coordinate system.
        internal static ISpatialReference SpatialReferenceFromWkt(string wkt)
        {
            var text = (wkt ?? "").TrimStart().ToUpperInvariant();
            if (text.StartsWith("PROJCS"))
                return new ProjectedCoordinateSystemClass(wkt.Trim());
            if (text.StartsWith("GEOGCS"))
                return new GeographicCoordinateSystemClass(wkt.Trim());
            return new UnknownCoordinateSystemClass();
        }

        // The unknown coordinate system (and none) give "".
        internal static string WktOf(ISpatialReference spatialReference) => (spatialReference as SpatialReferenceBase)?.Wkt ?? "";
    }
}
