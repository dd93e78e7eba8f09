using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 渐少的简单点符号
    /// </summary>
    public class CMarkerSymbol:MSymbol
    {
        /// <summary>
        /// 颜色
        /// </summary>
        public int[] Color { get; set; }
        /// <summary>
        /// 显示点的符号in font的索引
        /// </summary>
        public int CharacterIndex { get; set; }
        /// <summary>
        /// 字体
        /// </summary>
        public ESRIFont Font { get; set; }
        public CMarkerSymbol()
        {
            Type = "esriCMS";
            // RGBA array of four zeros; default size is 5 with an empty font.
            Color = new int[4];
            Size = 5;
            Font = new ESRIFont();
        }
    }
}
