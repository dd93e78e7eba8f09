namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// Frame of a vector marker; holds no members, so it serializes as an empty object.
    /// </summary>
    public class FrameClass
    {
    }
}
