/*
 * Holds a four-zero Color array and an integer Width, which defaults to 1.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class OutLine
    {
        public int[] Color { get; set; }
        public int Width { get; set; }

        public OutLine()
        {
            Color = new int[4];
            Width = 1;
        }
    }
}
