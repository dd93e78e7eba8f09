using System;
using ESRI.ArcGIS.Geometry;

namespace Elrozo.Plugin.EngineEditor.Common
{
    /// <summary>
    /// Plane bearings and offsets for the double-line tools. getAngle gives the direction of a
    /// segment in degrees counter-clockwise from the x axis; GetPoint walks a distance along a
    /// compass bearing (degrees clockwise from north), so GetPoint(p, d, 90 - a) goes along a
    /// segment of direction a and GetPoint(p, d, -a) goes d to its left.
    /// </summary>
    public static class GeometryOperations
    {
        public static double getAngle(IPoint from, IPoint to)
        {
            double dx = to.X - from.X, dy = to.Y - from.Y;
            return dx == 0 && dy == 0 ? double.NaN : Math.Atan2(dy, dx) * 180 / Math.PI;
        }

        public static IPoint GetPoint(IPoint origin, double distance, double bearing)
        {
            double r = bearing * Math.PI / 180;
            return new PointClass { X = origin.X + distance * Math.Sin(r), Y = origin.Y + distance * Math.Cos(r), SpatialReference = origin.SpatialReference };
        }

        /// <summary>
        /// The vertex at b of the line a-b-p offset by distance to its left (negative: right): where
        /// the offsets of a-b and b-p meet, or the plain offset at b when they do not meet.
        /// </summary>
        public static IPoint getParallelPoint(IPoint a, IPoint b, IPoint p, double distance)
        {
            double a1 = getAngle(a, b), a2 = getAngle(b, p);
            if (double.IsNaN(a1)) a1 = a2;
            if (double.IsNaN(a2)) a2 = a1;
            if (double.IsNaN(a1)) return new PointClass { X = b.X, Y = b.Y, SpatialReference = b.SpatialReference };
            double r1 = a1 * Math.PI / 180, r2 = a2 * Math.PI / 180;
            double nx = -Math.Sin(r1) - Math.Sin(r2), ny = Math.Cos(r1) + Math.Cos(r2);
            double k = 1 + Math.Cos(r1 - r2);
            if (k < 1e-6)
                return GetPoint(b, distance, -a1);
            return new PointClass { X = b.X + distance * nx / k, Y = b.Y + distance * ny / k, SpatialReference = b.SpatialReference };
        }
    }
}
