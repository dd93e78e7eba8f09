namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 描述了属于一个控制器的数据
    /// </summary>
    public class ControllerMembership
    {
    }
}
