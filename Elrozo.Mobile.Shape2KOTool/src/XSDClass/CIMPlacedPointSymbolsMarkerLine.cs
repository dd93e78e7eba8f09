/*
 * Marker-line layer with the same Type tag, "CIMPlacedPointSymbols", as the hash-line class. It
 * differs by holding a CIMSimpleMarker instead of a CIMVectorMarker and by having no Rotation.
 * PointSymbols must exist before the marker is added to its SymbolLayers.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMPlacedPointSymbolsMarkerLine : SymbolLayer
    {
        public bool Enable { get; set; }
        public bool ColorLocked { get; set; }
        public CIMPointSymbol PointSymbols { get; set; }
        public CIMPointSymbolPlacementAlongLineSameSize PointSymbolPlacementEffect { get; set; }
        public double Size { get; set; }

        public CIMPlacedPointSymbolsMarkerLine()
        {
            this.Type = "CIMPlacedPointSymbols";
            this.Enable = true;
            this.ColorLocked = false;
            this.PointSymbolPlacementEffect = new CIMPointSymbolPlacementAlongLineSameSize();
            this.PointSymbols = new CIMPointSymbol();
            //插入一个点Symbol
            this.PointSymbols.SymbolLayers.Add(new CIMSimpleMarker());
            this.Size = 1;
        }
    }
}
