/*
 * Simple line symbol with cap, join and miter settings. The constructor sets the Type tag, an
 * all-zero RGBA colour, a butt cap and a bevel join. MiterLimit stays 0 until it is set.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 简单的线状符号
    /// </summary>
    public class CLSymbol:LSymbol
    {
        /// <summary>
        /// 线帽样式 ,LCSRound
        /// </summary>
        public esriLineCapStyle Cap { get; set; }
        /// <summary>
        /// 线拐角样式，LJSRound
        /// </summary>
        public esriLineJoinStyle Join { get; set; }
        /// <summary>
        /// 当线拐角样式为斜线时，拐角的长度限制，一般为4，超过这个长度自动使用斜线
        /// </summary>
        public  double MiterLimit { get; set; }
        public CLSymbol()
        {
            Type = "esriCLS";
            Color = new int[4]; 
            Cap = esriLineCapStyle.esriLCSButt;
            Join = esriLineJoinStyle.esriLJSBevel;
        }
    }
}
