namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// Layer extent of an ItemInfo; holds no members, so it serializes as an empty object.
    /// </summary>
    public class Extent
    {
    }
}
