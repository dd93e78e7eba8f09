using Elrozo.Mobile.Shape2KOTool.XSDClass;

namespace Elrozo.Mobile.Shape2KOTool.SymbolSetting
{
    /// <summary>
    /// 矢量图绘制符号
    /// </summary>
    public interface IRender
    {
        /// <summary>
        /// 渲染器
        /// </summary>
        Renderer Render { get; set; }
    }
}
