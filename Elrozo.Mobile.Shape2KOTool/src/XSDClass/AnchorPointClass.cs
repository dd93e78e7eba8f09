/*
 * Plain X/Y pair; both coordinates default to zero.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class AnchorPointClass
    {
        public double X { get; set; }
        public double Y { get; set; }

    }
}
