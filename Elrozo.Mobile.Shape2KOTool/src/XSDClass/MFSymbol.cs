/*
 * Declares a marker fill of Type esriMAFS in grid style, with a new SLSymbol outline and a
 * four-zero Color; MarkerSymbol stays null until assigned.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class MFSymbol : FSymbol
    {
        public double GridAngle { get; set; }
        public MSymbol MarkerSymbol { get; set; }
        public esriMarkerFillStyle Style { get; set; }

        /// <summary>
        /// 颜色集合
        /// </summary>
        public int[] Color { get; set; }

        public MFSymbol()
        {
            Type = "esriMAFS";
            Color = new int[4];
            Outline = new SLSymbol();
            Style = esriMarkerFillStyle.esriMFSGrid;
        }
    }
}
