/*
 * Describes one labeling rule. A new instance uses the horizontal polygon placement string, reads
 * coded values, holds a new TSSymbol, and leaves Where, LabelExpression and both scales at null or
 * 0.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class LabelingInfo
    {
        public string LabelPlacement { get; set; }
        public string Where { get; set; }
        public string LabelExpression { get; set; }
        public bool UseCodedValues { get; set; }
        public TSSymbol Symbol { get; set; }
        public int MinScale { get; set; }
        public int MaxScale { get; set; }

        public LabelingInfo()
        {
            LabelPlacement = "esriServerPolygonPlacementAlwaysHorizontal";
            UseCodedValues = true;
            Symbol = new TSSymbol();
        }
    }
}
