/*
 * Declares a simple fill of Type esriSFS that is solid by default, with a four-zero Color and its
 * own new SLSymbol outline.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class SFSymbol : FSymbol
    {
        public esriSimpleFillStyle Style { get; set; }
        public int[] Color { get; set; }

        public SFSymbol()
        {
            Type = "esriSFS";
            Style = esriSimpleFillStyle.esriSFSSolid;
            Color = new int[4];
            Outline = new SLSymbol();
        }
    }
}
