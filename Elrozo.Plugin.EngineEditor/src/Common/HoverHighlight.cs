using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace Elrozo.Plugin.EngineEditor.Common
{
    /// <summary>
    /// The extract tools' hover highlight: the outline of the parcel under the cursor, drawn in red
    /// as a graphic that replaces the previous one.
    /// </summary>
    public static class HoverHighlight
    {
        /// <summary>
        /// Returns the graphic now shown: the previous one while the same feature (hoverOID) is
        /// under the cursor, else a new one for this feature.
        /// </summary>
        public static IElement Draw(IHookHelper hookHelper, IElement previous, ref int hoverOID, IFeature feature)
        {
            if (previous != null && feature.OID == hoverOID)
                return previous;
            IGraphicsContainer graphics = hookHelper.ActiveView.GraphicsContainer;
            if (previous != null)
                graphics.DeleteElement(previous);
            IGeometry shape = feature.ShapeCopy;
            IElement element = new LineElementClass
            {
                Geometry = shape is IPolygon ? (shape as ITopologicalOperator).Boundary : shape,
                Symbol = new SimpleLineSymbolClass { Color = new RgbColorClass { Red = 255 }, Width = 2 }
            };
            graphics.AddElement(element, 0);
            hoverOID = feature.OID;
            hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, hookHelper.ActiveView.Extent);
            return element;
        }
    }
}
