// Stand-in for the host platform (KGIS.Framework.AE.ExtensionMethod), written for this project:
// the hook's custom property (the layer-tree node clicked) and the ellipsoidal area.
//
// GetEllipseArea: the area in square metres on the ellipsoid of the geometry's coordinate system
// (its WKT, exported through IESRISpatialReferenceGEN, read by ProjNET). Vertices of a projected
// system are first projected back to longitude/latitude. Each ring's area is then the closed sum
// over its edges of (lon2 - lon1) * (Q(lat1) + Q(lat2)) / 2, where Q(lat) = a^2 q(lat) / 2 and
// q(lat) = (1 - e^2) [sin(lat) / (1 - e^2 sin^2(lat)) - ln((1 - e sin(lat)) / (1 + e sin(lat))) / (2e)]
// is the authalic function: a^2 q / 2 is the area of the ellipsoid between the equator and that
// latitude per radian of longitude, so the sum adds up the zone between each edge and the equator
// (the trapezoid rule of the land-survey ellipsoidal area). Holes are subtracted.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace KGIS.Framework.AE.ExtensionMethod
{
    public static class AEExtensions
    {
        public static object GetCustomProperty(this IHookHelper hookHelper)
        {
            return (hookHelper?.Hook as IMapControl3)?.CustomProperty;
        }

        // Not a polygon: 0. A geometry without a coordinate system cannot be put on an ellipsoid.
        public static double GetEllipseArea(this IGeometry geometry)
        {
            IPolygon4 polygon = geometry as IPolygon4;
            if (polygon == null || geometry.IsEmpty)
                return 0;
            string wkt = null;
            int bytes;
            (geometry.SpatialReference as IESRISpatialReferenceGEN)?.ExportToESRISpatialReference(out wkt, out bytes);
            if (string.IsNullOrWhiteSpace(wkt))
                throw new InvalidOperationException("The geometry has no coordinate system, so it has no ellipsoidal area.");
            // ESRI's Gauss_Kruger (the CGCS2000 zones) is the transverse Mercator, which ProjNET
            // knows under that name only.
            wkt = Regex.Replace(wkt, @"PROJECTION\[""Gauss_Kruger""\]", @"PROJECTION[""Transverse_Mercator""]", RegexOptions.IgnoreCase);
            CoordinateSystem cs = new CoordinateSystemFactory().CreateFromWkt(wkt);
            GeographicCoordinateSystem gcs = cs as GeographicCoordinateSystem ?? ((ProjectedCoordinateSystem)cs).GeographicCoordinateSystem;
            MathTransform toGeographic = cs is ProjectedCoordinateSystem
                ? new CoordinateTransformationFactory().CreateFromCoordinateSystems(cs, gcs).MathTransform
                : null;
            var ellipsoid = new EllipsoidArea(gcs.HorizontalDatum.Ellipsoid, gcs.AngularUnit.RadiansPerUnit, toGeographic);

            double area = 0;
            IGeometryCollection exteriors = polygon.ExteriorRingBag as IGeometryCollection;
            for (int i = 0; i < exteriors.GeometryCount; i++)
            {
                IRing exterior = exteriors.get_Geometry(i) as IRing;
                area += ellipsoid.RingArea(exterior as IPointCollection);
                IGeometryCollection holes = polygon.get_InteriorRingBag(exterior) as IGeometryCollection;
                for (int j = 0; j < holes.GeometryCount; j++)
                    area -= ellipsoid.RingArea(holes.get_Geometry(j) as IPointCollection);
            }
            return area;
        }

        private class EllipsoidArea
        {
            private readonly double a2;
            private readonly double e;
            private readonly double e2;
            private readonly double radiansPerUnit;
            private readonly MathTransform toGeographic;

            public EllipsoidArea(Ellipsoid ellipsoid, double radiansPerUnit, MathTransform toGeographic)
            {
                double a = ellipsoid.SemiMajorAxis * ellipsoid.AxisUnit.MetersPerUnit;
                double b = ellipsoid.SemiMinorAxis * ellipsoid.AxisUnit.MetersPerUnit;
                a2 = a * a;
                e2 = 1 - b * b / a2;
                e = Math.Sqrt(e2);
                this.radiansPerUnit = radiansPerUnit;
                this.toGeographic = toGeographic;
            }

            public double RingArea(IPointCollection ring)
            {
                var lonLat = new List<double[]>();
                for (int i = 0; i < ring.PointCount; i++)
                {
                    IPoint point = ring.get_Point(i);
                    double x = point.X, y = point.Y;
                    toGeographic?.Transform(ref x, ref y);
                    lonLat.Add(new[] { x * radiansPerUnit, Q(y * radiansPerUnit) });
                }
                double sum = 0;
                for (int i = 0; i < lonLat.Count; i++)
                {
                    double[] p1 = lonLat[i], p2 = lonLat[(i + 1) % lonLat.Count];
                    sum += (p2[0] - p1[0]) * (p1[1] + p2[1]) / 2;
                }
                return Math.Abs(sum);
            }

            // The ellipsoid's area between the equator and latitude lat, per radian of longitude.
            private double Q(double lat)
            {
                double sin = Math.Sin(lat);
                if (e2 < 1e-15)
                    return a2 * sin;
                double q = (1 - e2) * (sin / (1 - e2 * sin * sin) - Math.Log((1 - e * sin) / (1 + e * sin)) / (2 * e));
                return a2 * q / 2;
            }
        }
    }
}
