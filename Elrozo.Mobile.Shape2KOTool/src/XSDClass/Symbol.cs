namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 渲染基类
    /// </summary>
    public abstract class Symbol : TypeObject
    {
    }
}
