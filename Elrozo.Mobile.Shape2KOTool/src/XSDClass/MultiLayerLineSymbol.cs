/*
 * Stacks line symbols as the layers of one esriMultiLS line symbol of width 0.4. The first
 * AddLayerFillSymbol call creates the list, and LayerCount reads 0 until then.
 */
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class MultiLayerLineSymbol : LSymbol
    {
        public int LayerCount { get { return lstLSymbol == null ? 0 : lstLSymbol.Count; } }

        public int[] Color { get; set; }

        public List<LSymbol> lstLSymbol { get; set; }

        public void AddLayerFillSymbol(LSymbol symbol)
        {
            if (lstLSymbol == null) lstLSymbol = new List<LSymbol>();
            lstLSymbol.Add(symbol);
        }

        public LSymbol GetLayer(int index)
        {
            // The index must be non-negative; an index at or past LayerCount returns null, as with
            // index 2 when there are two layers.
            if (lstLSymbol == null || lstLSymbol.Count <= index) return null;
            return lstLSymbol[index];
        }

        public MultiLayerLineSymbol()
        {
            Type = "esriMultiLS";
            Color = new int[4];
            Width = 0.4;
        }
    }
}
