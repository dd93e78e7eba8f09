/*
 * Hash-line layer that places point symbols along a line with a same-size placement effect. The
 * constructor creates PointSymbols first, whose own constructor allocates SymbolLayers, and then
 * adds one CIMVectorMarker; reversing these steps would dereference null. Rotation defaults to 90.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMPlacedPointSymbolsHashLine : SymbolLayer
    {

        public bool Enable { get; set; }
        public bool ColorLocked { get; set; }
        public CIMPointSymbol PointSymbols { get; set; }
        public CIMPointSymbolPlacementAlongLineSameSize PointSymbolPlacementEffect { get; set; }
        public int Rotation { get; set; }
        public double Size { get; set; }
        public CIMPlacedPointSymbolsHashLine()
        {
            this.Type = "CIMPlacedPointSymbols";
            this.Enable = true;
            this.ColorLocked = false;
            this.PointSymbolPlacementEffect = new CIMPointSymbolPlacementAlongLineSameSize();
            this.PointSymbols = new CIMPointSymbol();

            this.PointSymbols.SymbolLayers.Add(new CIMVectorMarker());

            this.Rotation = 90;
            this.Size = 1;
        }
    }
}
