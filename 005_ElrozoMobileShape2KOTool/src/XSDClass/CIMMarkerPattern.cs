namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMMarkerPattern : CIMPattern
    {
        public CIMSymbol Symbol { get; set; }

        public CIMFillPlacement MarkerPlacement { get; set; }

        public CIMMarkerPattern()
        {
            // Unlike the other patterns, this constructor does not assign Type.
            this.Symbol = new CIMPointSymbol();
            this.MarkerPlacement = new CIMFillPlacementInsidePolygon();
        }
    }
}
