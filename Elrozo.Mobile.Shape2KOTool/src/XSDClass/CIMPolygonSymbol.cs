/*
 * Polygon symbol made of an ordered list of symbol layers. The constructor sets the Type tag and
 * starts with an empty list, which GetCIMSymbolReference fills with the outline first and the
 * fills after it.
 */
using System;
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 面Symbol，由多个Layer组成：边线，图案，填充等
    /// </summary>
    public class CIMPolygonSymbol:CIMSymbol
    {
        /// <summary>
        /// 构成面Symbol的Layer，从上到下
        /// 1)边线样式
        /// 2)填充样式
        /// </summary>
        public List<SymbolLayer> SymbolLayers { get; set; }
        public CIMPolygonSymbol()
        {
            Type = "CIMPolygonSymbol";
            SymbolLayers = new List<SymbolLayer>();
        }
    }
}
