/*
 * Declares a circle marker of Type esriSMS with size 5 and a four-zero Color. Its OutLine, of
 * width 1, is held in the lower-case outline property.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class SMarkerSymbol : MSymbol
    {
        public OutLine outline { get; set; }
        public int[] Color { get; set; }
        public esriSimpleMarkerStyle Style { get; set; }

        public SMarkerSymbol()
        {
            Type = "esriSMS";
            Color = new int[4];
            Size = 5;
            Style = esriSimpleMarkerStyle.esriSMSCircle;
            outline = new OutLine();
        }
    }
}
