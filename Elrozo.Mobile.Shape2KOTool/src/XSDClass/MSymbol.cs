namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 点Symbol基类
    /// </summary>
    public abstract class MSymbol : Symbol
    {
        /// <summary>
        /// 大小
        /// </summary>
        public double Size { get; set; }
    }
}
