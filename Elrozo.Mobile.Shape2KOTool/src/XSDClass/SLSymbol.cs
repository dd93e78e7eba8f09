/*
 * Declares a solid line symbol of Type esriSLS with a four-zero Color and width 0.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class SLSymbol : LSymbol
    {
        public esriSimpleLineStyle Style { get; set; }

        public SLSymbol()
        {
            Type = "esriSLS";
            Style = esriSimpleLineStyle.esriSLSSolid;
            Color = new int[4];
        }
    }
}
