/*
 * Wraps one CIM symbol together with a name and a Type tag; GetCIMSymbolReference and
 * GetAdvDrawingInfoRender fill both, naming symbols Symbol_1, Symbol_2 and so on.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMSymbolReference:Symbol
    {
        /// <summary>
        /// 支持实例：MSymbol,LSymbol,FSymbol
        /// </summary>
        public CIMSymbol Symbol { get; set; }
        /// <summary>
        /// 符号名称
        /// </summary>
        public string SymbolName { get; set; }
        public CIMSymbolReference()
        {
            Type = "CIMSymbolReference";
        }
    }
}
