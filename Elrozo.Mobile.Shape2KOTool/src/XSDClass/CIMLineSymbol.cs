/*
 * Line symbol holding an ordered list of symbol layers, created empty so callers can add to it
 * immediately.
 */
using System;
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMLineSymbol : CIMSymbol
    {

        public List<SymbolLayer> SymbolLayers { get; set; }

        public CIMLineSymbol()
        {
            this.Type = "CIMLineSymbol";
            this.SymbolLayers = new List<SymbolLayer>();
        }
    }

}
