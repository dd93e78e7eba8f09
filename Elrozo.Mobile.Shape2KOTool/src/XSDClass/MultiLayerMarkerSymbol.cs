/*
 * Stacks marker symbols as the layers of one esriMultiMS marker of size 5. AddLayerMarkerSymbol
 * creates the list on first use, and LayerCount reads 0 before that.
 */
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class MultiLayerMarkerSymbol : MSymbol
    {
        public int[] Color { get; set; }

        public int LayerCount { get { return lstMSymbol == null ? 0 : lstMSymbol.Count; } }

        public List<MSymbol> lstMSymbol { get; set; }

        public void AddLayerMarkerSymbol(MSymbol symbol)
        {
            if (lstMSymbol == null) lstMSymbol = new List<MSymbol>();
            lstMSymbol.Add(symbol);
        }

        public MSymbol GetLayer(int index)
        {
            // The index must be non-negative; an index at or past the count, or a null list,
            // returns null.
            if (lstMSymbol == null || lstMSymbol.Count <= index) return null;
            return lstMSymbol[index];
        }

        public MultiLayerMarkerSymbol()
        {
            Type = "esriMultiMS";
            Color = new int[4];
            Size = 5;
        }
    }
}
