namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 图层信息
    /// </summary>
    public abstract class SymbolLayer : TypeObject
    {
    }
}
