/*
 * Abstract marker layer; its constructor sets nothing, so each property keeps its default until a
 * subclass constructor assigns it.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public abstract class CIMMarker : SymbolLayer
    {
        public bool Enable { get; set; }
        public bool ColorLocked { get; set; }
        public string AnchorPointUnits { get; set; }

        public double Size { get; set; }

        public string DominantSizeAxis3D { get; set; }

        protected CIMMarker()
        {
        }
    }
}
