/*
 * Describes an arrow marker symbol whose constructor fills in defaults: the Type tag "esriAMS",
 * the plain arrow style, size 5, width 0.4 and a zero-filled four-element Color array.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class AMarkSymbol : MSymbol
    {
        //LineSymbol的长度
        public double Length { get; set; }
        //符号颜色
        public int[] Color { get; set; }
        //Markerpattern 用于绘制线符号线型
        public esriArrowMarkerStyle Style { get; set; }
        //符号宽度
        public double Width { get; set; }
        public AMarkSymbol()
        {
            this.Type = "esriAMS";
            this.Color = new int[4];
            this.Size = 5;
            this.Style = esriArrowMarkerStyle.esriAMSPlain;
            this.Width = 0.4;
        }
    }
}
