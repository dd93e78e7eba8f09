using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    public partial class CmdExtractFeatureTool
    {
        private int hoverOID = -1;

        /// <summary>
        /// Hover highlight: the outline of the parcel under the cursor, drawn in red as the graphic
        /// tempElement, which replaces the previous one (Deactivate removes it).
        /// </summary>
        private void DrawFeature(IFeature feature)
        {
            if (tempElement != null && feature.OID == hoverOID)
                return;
            IGraphicsContainer graphics = m_pHookHelper.ActiveView.GraphicsContainer;
            if (tempElement != null)
                graphics.DeleteElement(tempElement);
            IGeometry shape = feature.ShapeCopy;
            tempElement = new LineElementClass
            {
                Geometry = shape is IPolygon ? (shape as ITopologicalOperator).Boundary : shape,
                Symbol = new SimpleLineSymbolClass { Color = new RgbColorClass { Red = 255 }, Width = 2 }
            };
            graphics.AddElement(tempElement, 0);
            hoverOID = feature.OID;
            m_pHookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_pHookHelper.ActiveView.Extent);
        }
    }
}
