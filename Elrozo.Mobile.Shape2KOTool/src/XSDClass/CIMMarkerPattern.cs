/*
 * A pattern model carrying a symbol and its placement; the constructor gives it a new point symbol
 * placed inside the polygon.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMMarkerPattern : CIMPattern
    {
        public CIMSymbol Symbol { get; set; }

        public CIMFillPlacement MarkerPlacement { get; set; }

        public CIMMarkerPattern()
        {
            // Like the other patterns, this constructor assigns Type.
            this.Type = "CIMMarkerPattern";
            // Both properties start non-null, and callers may replace either.
            this.Symbol = new CIMPointSymbol();
            this.MarkerPlacement = new CIMFillPlacementInsidePolygon();
        }
    }
}
