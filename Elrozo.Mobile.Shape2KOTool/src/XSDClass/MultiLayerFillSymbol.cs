/*
 * Stacks fill symbols as the layers of one esriMFS fill symbol and creates the layer list only
 * when the first layer is added.
 */
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 多层面Symbol
    /// </summary>
    public class MultiLayerFillSymbol : FSymbol
    {
        /// <summary>
        /// Reports 0 instead of failing while no layer has been added.
        /// </summary>
        public int LayerCount { get { return lstFSymbol == null ? 0 : lstFSymbol.Count; } }

        public int[] Color { get; set; }

        public List<FSymbol> lstFSymbol { get; set; }

        public void AddLayerFillSymbol(FSymbol symbol)
        {
            if (lstFSymbol == null) lstFSymbol = new List<FSymbol>();
            lstFSymbol.Add(symbol);
        }

        public FSymbol GetLayer(int index)
        {
            // The index must be non-negative. An index at or beyond the count, or any index while
            // the list is null, returns null.
            if (lstFSymbol == null || lstFSymbol.Count <= index) return null;
            return lstFSymbol[index];
        }

        public MultiLayerFillSymbol()
        {
            Type = "esriMFS";
            Color = new int[4];
            Outline = new SLSymbol();
        }
    }
}
