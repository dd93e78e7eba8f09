namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 线渲染的基类
    /// </summary>
    public abstract class LSymbol : Symbol
    {
        /// <summary>
        /// 颜色
        /// </summary>
        public int[] Color { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width { get; set; }
    }
}
