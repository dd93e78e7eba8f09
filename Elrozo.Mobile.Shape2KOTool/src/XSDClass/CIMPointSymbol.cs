/*
 * Point symbol with a layer list and anchor settings. The constructor creates an empty layer list
 * and an anchor point at (0, 0) in "Points" units; HaloColor stays null unless assigned.
 */
using System;
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMPointSymbol : CIMSymbol
    {
        public List<SymbolLayer> SymbolLayers { get; set; }
        public string AnchorPointUnits { get; set; }
        public int ScaleX { get; set; }
        public AnchorPointClass AnchorPoint { get; set; }
        public int[] HaloColor { get; set; }
        public CIMPointSymbol()
        {
            this.Type = "CIMPointSymbol";
            this.SymbolLayers = new List<SymbolLayer>();
            this.AnchorPointUnits = "Points";
            this.AnchorPoint = new AnchorPointClass();
            this.ScaleX = 1;
        }
    }
}
