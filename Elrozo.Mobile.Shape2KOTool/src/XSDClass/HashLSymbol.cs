/*
 * Declares a line symbol of Type esriHLS with an angle and a nested line symbol, which defaults to
 * a new SLSymbol, and a four-zero Color.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class HashLSymbol : LSymbol
    {
        public double Angle { get; set; }
        public LSymbol HashSymbol { get; set; }

        public HashLSymbol()
        {
            Type = "esriHLS";
            Color = new int[4];
            HashSymbol = new SLSymbol();
        }
    }
}
