/*
 * Pairs a geometry with a CIMLineSymbol under the Type string CIMMarkerGraphic. The symbol is
 * created on construction, while Geometry stays null until assigned.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 渲染要素
    /// </summary>
    public class MarkerGraphicsClass : TypeObject
    {
        /// <summary>
        /// 图形
        /// </summary>
        public GeometryClass Geometry { get; set; }

        /// <summary>
        /// 渲染样式
        /// </summary>
        public CIMLineSymbol Symbol { get; set; }

        public MarkerGraphicsClass()
        {
            Type = "CIMMarkerGraphic";
            Symbol = new CIMLineSymbol();
        }
    }
}
