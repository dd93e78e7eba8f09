/*
 * Declares a line symbol of Type esriMLS whose MarkerSymbol defaults to a new SMarkerSymbol.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class MarkLSymbol : LSymbol
    {
        public MSymbol MarkerSymbol { get; set; }

        public MarkLSymbol()
        {
            Type = "esriMLS";
            Color = new int[4];
            MarkerSymbol = new SMarkerSymbol();
        }
    }
}
