// Stand-in for the host platform (KGIS.Framework.EngineEditor), written for this project: a
// sketch's geometry with its vertex insert and delete, the vertex picked for them, and the markers
// drawn on its vertices; plus the plane arithmetic on vertex lists the sketch tools share.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.EngineEditor
{
    public class EditVertexInfo
    {
        public IPoint Point { get; private set; }
        public bool IsVertex { get; private set; }
        public int VertexIndex { get; private set; }
        public int PartIndex { get; private set; }

        // A vertex hit (to delete) or a boundary hit (to insert at); vertexIndex is the index in
        // the part of the vertex, or of the segment the new vertex goes into: the engine's HitTest
        // hitSegmentIndex.
        public void SetEditVertexInfo(IPoint point, bool isVertex, int vertexIndex, int partIndex)
        {
            Point = point;
            IsVertex = isVertex;
            VertexIndex = vertexIndex;
            PartIndex = partIndex;
        }
    }

    /// <summary>
    /// With onEditSketch the geometry is the engine's edit sketch, read again from the edit session
    /// before each vertex edit (the edit tool may have moved vertices since); the edited geometry
    /// is a new one, which the caller puts back into the edit sketch. Without it, the geometry is a
    /// tool's own sketch, whose vertices Update marks on Display.
    /// </summary>
    public class SketchGeometry : ISketchGeometry
    {
        private readonly bool onEditSketch;

        public SketchGeometry(IGeometry geometry, ISpatialReference spatialReference, bool onEditSketch)
        {
            if (geometry != null && spatialReference != null)
                geometry.SpatialReference = spatialReference;
            Geometry = geometry;
            this.onEditSketch = onEditSketch;
        }

        public IGeometry Geometry { get; private set; }
        public EditVertexInfo EditVertexInfo { get; } = new EditVertexInfo();
        public IScreenDisplay Display { get; set; }

        public void Update()
        {
            SketchMath.DrawPoints(Display, SketchMath.Parts(Geometry).SelectMany(p => p), new RgbColorClass { Green = 160 });
        }

        public void InsertVertexEdit() => EditVertex(false);

        public void DeleteVertexEdit() => EditVertex(true);

        public void Deactivate()
        {
            Display = null;
        }

        private void EditVertex(bool delete)
        {
            if (onEditSketch)
                Geometry = (new EngineEditorClass() as IEngineEditSketch).Geometry ?? Geometry;
            EditVertexInfo info = EditVertexInfo;
            List<List<IPoint>> parts = SketchMath.Parts(Geometry);
            if (info.Point == null || info.IsVertex != delete || info.PartIndex < 0 || info.PartIndex >= parts.Count)
                return;
            List<IPoint> points = parts[info.PartIndex];
            int i = info.VertexIndex;
            bool ring = Geometry is IPolygon;
            bool closed = ring && points.Count > 1 && SketchMath.Distance(points[0], points[points.Count - 1]) == 0;
            if (!delete)
            {
                if (i < 0 || i >= points.Count - 1)
                    return;
                points.Insert(i + 1, new PointClass { X = info.Point.X, Y = info.Point.Y });
            }
            else
            {
                // A part keeps its last 3 vertices (ring) or 2 (path); the start of a closed ring
                // is also its end.
                if (i < 0 || i >= points.Count || points.Count <= (ring ? (closed ? 4 : 3) : 2))
                    return;
                if (closed && (i == 0 || i == points.Count - 1))
                {
                    points.RemoveAt(0);
                    points[points.Count - 1] = points[0];
                }
                else
                    points.RemoveAt(i);
            }
            Geometry = SketchMath.Build(Geometry, parts);
        }
    }

    internal static class SketchMath
    {
        public static double Distance(IPoint a, IPoint b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        public static void DrawPoints(IScreenDisplay display, IEnumerable<IPoint> points, IColor color)
        {
            if (display == null)
                return;
            display.StartDrawing(display.hDC, (short)esriScreenCache.esriNoScreenCache);
            display.SetSymbol(new SimpleMarkerSymbolClass { Color = color, Size = 6 });
            foreach (IPoint point in points)
                display.DrawPoint(point);
            display.FinishDrawing();
        }

        // The vertices of each part of a polyline or polygon.
        public static List<List<IPoint>> Parts(IGeometry geometry)
        {
            List<List<IPoint>> parts = new List<List<IPoint>>();
            IGeometryCollection collection = geometry as IGeometryCollection;
            for (int i = 0; collection != null && i < collection.GeometryCount; i++)
            {
                IPointCollection part = collection.get_Geometry(i) as IPointCollection;
                parts.Add(Enumerable.Range(0, part.PointCount).Select(part.get_Point).ToList());
            }
            return parts;
        }

        // A new geometry of the same kind (polygon or polyline) from vertex lists.
        public static IGeometry Build(IGeometry like, List<List<IPoint>> parts)
        {
            bool polygon = like is IPolygon;
            IGeometryCollection result = polygon ? (IGeometryCollection)new PolygonClass() : new PolylineClass();
            foreach (List<IPoint> points in parts)
            {
                IPointCollection part = polygon ? (IPointCollection)new RingClass() : new PathClass();
                foreach (IPoint p in points)
                    part.AddPoint(new PointClass { X = p.X, Y = p.Y });
                result.AddGeometry(part as IGeometry);
            }
            (result as IGeometry).SpatialReference = like.SpatialReference;
            return result as IGeometry;
        }

        // The point of the line nearest to p, its distance from p, and how far along the line it is.
        public static IPoint Nearest(List<IPoint> line, IPoint p, out double distance, out double measure)
        {
            IPoint best = line[0];
            distance = Distance(p, best);
            measure = 0;
            double along = 0;
            for (int k = 0; k + 1 < line.Count; k++)
            {
                IPoint a = line[k], b = line[k + 1];
                double length = Distance(a, b);
                double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * (b.X - a.X) + (p.Y - a.Y) * (b.Y - a.Y)) / (length * length)));
                IPoint q = new PointClass { X = a.X + t * (b.X - a.X), Y = a.Y + t * (b.Y - a.Y) };
                double d = Distance(p, q);
                if (d < distance)
                {
                    best = q;
                    distance = d;
                    measure = along + t * length;
                }
                along += length;
            }
            return best;
        }
    }
}
