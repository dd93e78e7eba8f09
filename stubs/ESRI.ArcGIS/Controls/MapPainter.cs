// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: draws a map into
// its window through the display transformation: the outlines of the visible feature layers
// (bottom layer first, in their renderer's colour), the selection, the graphics and the edit
// sketch. Rasters and symbols' other settings are not drawn.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Controls
{
    internal static class MapPainter
    {
        internal static void Paint(Graphics g, MapClass map, IGeometry sketch)
        {
            g.Clear(Color.White);
            DisplayTransformationClass t = map.Display.Transformation;
            IGeometry view = MapHelper.SearchShape(map.Extent, 0);
            List<IFeatureLayer> layers = MapHelper.VisibleFeatureLayers(map).ToList();
            for (int i = layers.Count - 1; i >= 0; i--)
            {
                Color color = ScreenDisplayClass.ToColor(SymbolColor((layers[i] as IGeoFeatureLayer)?.Renderer is ISimpleRenderer r ? r.Symbol : null), Color.SteelBlue);
                foreach (IFeature f in MapHelper.Intersecting(layers[i], view))
                    Draw(g, t, f.Shape, color, 1);
            }
            foreach (IFeature f in Selected(map))
                Draw(g, t, f.Shape, Color.Cyan, 2);
            // Text elements are drawn only as their geometry, in the symbol's colour and without
            // the text, unlike ArcGIS Engine, which draws the text itself.
            foreach (IElement element in map.Elements)
                Draw(g, t, element.Geometry, ScreenDisplayClass.ToColor(SymbolColor((element as ILineElement)?.Symbol ??
                    (object)(element as IMarkerElement)?.Symbol ?? (element as ITextElement)?.Symbol), Color.Black), 2);
            Draw(g, t, sketch, Color.Red, 2);
        }

        internal static void Draw(Graphics g, DisplayTransformationClass t, IGeometry geometry, Color color, float width)
        {
            if (geometry == null || geometry.IsEmpty)
                return;
            Nts.Geometry nts = MapHelper.ToNts(geometry);
            using (Pen pen = new Pen(color, width))
            using (Brush brush = new SolidBrush(color))
                for (int i = 0; i < nts.NumGeometries; i++)
                {
                    Nts.Geometry part = nts.GetGeometryN(i);
                    if (part is Nts.Point p)
                    {
                        PointF q = t.ToPixel(p.X, p.Y);
                        // Every point is drawn as a 6-pixel square whatever its symbol, whereas
                        // ArcGIS Engine draws marker symbols with their own size and style.
                        g.FillRectangle(brush, q.X - 3, q.Y - 3, 6, 6);
                    }
                    else if (part is Nts.Polygon polygon)
                    {
                        Lines(g, pen, t, polygon.Shell);
                        foreach (Nts.LineString hole in polygon.Holes)
                            Lines(g, pen, t, hole);
                    }
                    else if (part is Nts.LineString line)
                        Lines(g, pen, t, line);
                }
        }

        private static void Lines(Graphics g, Pen pen, DisplayTransformationClass t, Nts.LineString line)
        {
            if (line.NumPoints > 1)
                g.DrawLines(pen, line.Coordinates.Select(c => t.ToPixel(c.X, c.Y)).ToArray());
        }

        private static List<IFeature> Selected(MapClass map)
        {
            List<IFeature> features = new List<IFeature>();
            IEnumFeature selection = (IEnumFeature)map.FeatureSelection;
            IFeature f;
            while ((f = selection.Next()) != null)
                features.Add(f);
            return features;
        }

        private static IColor SymbolColor(object symbol)
        {
            return (symbol as IMarkerSymbol)?.Color ?? (symbol as ILineSymbol)?.Color ?? (symbol as IFillSymbol)?.Outline?.Color
                ?? (symbol as IFillSymbol)?.Color ?? (symbol as ITextSymbol)?.Color;
        }
    }
}
