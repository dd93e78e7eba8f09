/*
 * Declares a fill symbol of Type esriSLFS that is drawn with lines. Its defaults are angle 0,
 * separation 1.0, offset 0, a four-zero Color, and separate new SLSymbol objects for LineSymbol
 * and Outline.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class LineFSymbol : FSymbol
    {
        public double Angle { get; set; }

        public int[] Color { get; set; }
        public LSymbol LineSymbol { get; set; }
        public double Offset { get; set; }
        public double Separation { get; set; }

        public LineFSymbol()
        {
            Type = "esriSLFS";
            Angle = 0.0;
            Color = new int[4];
            LineSymbol = new SLSymbol();
            Outline = new SLSymbol();
            Separation = 1.0;
        }
    }
}
