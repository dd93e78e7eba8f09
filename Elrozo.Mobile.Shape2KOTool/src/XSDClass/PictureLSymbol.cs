/*
 * Declares a line symbol of Type esriPLS that keeps its image in ImgData. Color, BackgroundColor
 * and BitmapTransparencyColor start as separate four-zero arrays. ImgData starts null, and the
 * offset, scales and flags start at 0 or false.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class PictureLSymbol : LSymbol
    {
        public int[] BackgroundColor { get; set; }
        public int[] BitmapTransparencyColor { get; set; }
        public double Offset { get; set; }
        public string ImgData { get; set; }
        public bool Rotate { get; set; }
        public bool SwapForeGroundBackGroundColor { get; set; }
        public double XScale { get; set; }
        public double YScale { get; set; }

        public PictureLSymbol()
        {
            Type = "esriPLS";
            Color = new int[4];
            BackgroundColor = new int[4];
            BitmapTransparencyColor = new int[4];
        }
    }
}
