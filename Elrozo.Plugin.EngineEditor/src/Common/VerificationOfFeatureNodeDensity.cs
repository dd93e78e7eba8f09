using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace Elrozo.Plugin.EngineEditor.Common
{
    /// <summary>
    /// Node density check of a drawn or reshaped shape: a vertex closer than MinDistance (map
    /// units; in a geographic map the same 0.1 m in degrees) to the vertex kept before it is
    /// dropped. A part that would be left with too few vertices (3 for a ring, 2 for a path) is
    /// kept as it was. Points and other shapes come back unchanged.
    /// </summary>
    public class VerificationOfFeatureNodeDensity
    {
        private const double MinDistance = 0.1;
        private readonly IHookHelper m_hookHelper;

        public VerificationOfFeatureNodeDensity(IHookHelper hookHelper)
        {
            m_hookHelper = hookHelper;
        }

        public IGeometry Verification(IGeometry geometry)
        {
            bool isPolygon = geometry is IPolygon;
            if (geometry == null || geometry.IsEmpty || !(isPolygon || geometry is IPolyline))
                return geometry;
            double tolerance = m_hookHelper?.FocusMap != null && m_hookHelper.FocusMap.MapUnits == esriUnits.esriDecimalDegrees ? MinDistance / 111320 : MinDistance;
            IGeometryCollection parts = geometry as IGeometryCollection;
            IGeometryCollection result = isPolygon ? (IGeometryCollection)new PolygonClass() : new PolylineClass();
            for (int i = 0; i < parts.GeometryCount; i++)
            {
                IPointCollection part = parts.get_Geometry(i) as IPointCollection;
                List<IPoint> kept = new List<IPoint>();
                for (int j = 0; j < part.PointCount; j++)
                {
                    IPoint p = part.get_Point(j);
                    bool last = j == part.PointCount - 1;
                    // The closing vertex of a ring stays, and the vertex before it goes if it is too close.
                    if (kept.Count > 0 && Distance(kept[kept.Count - 1], p) < tolerance)
                    {
                        if (!last) continue;
                        if (kept.Count > 1) kept.RemoveAt(kept.Count - 1);
                    }
                    kept.Add(p);
                }
                IPointCollection newPart = isPolygon ? (IPointCollection)new RingClass() : new PathClass();
                bool closed = kept.Count > 1 && Distance(kept[0], kept[kept.Count - 1]) == 0;
                bool enough = kept.Count >= (isPolygon ? (closed ? 4 : 3) : 2);
                for (int j = 0; j < (enough ? kept.Count : part.PointCount); j++)
                    newPart.AddPoint(enough ? kept[j] : part.get_Point(j));
                result.AddGeometry(newPart as IGeometry);
            }
            (result as IGeometry).SpatialReference = geometry.SpatialReference;
            return result as IGeometry;
        }

        private static double Distance(IPoint a, IPoint b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
    }
}
