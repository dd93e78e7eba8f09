/*
 * Hatch pattern whose constructor supplies an empty CIMLineSymbol, so LineSymbol.SymbolLayers can
 * be filled at once; rotation and separation start at zero.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMHatchPattern : CIMPattern
    {
        public CIMLineSymbol LineSymbol { get; set; }
        public double Rotation { get; set; }
        public double Separation { get; set; }
        public CIMHatchPattern()
        {
            this.Type = "CIMHatchPattern";
            this.LineSymbol = new CIMLineSymbol();
            this.Rotation = 0;
            this.Separation = 0;
        }
    }
}
