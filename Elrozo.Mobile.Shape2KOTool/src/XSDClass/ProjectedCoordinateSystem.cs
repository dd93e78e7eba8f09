namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// Spatial reference of a feature-class definition; holds no members, so it serializes as an
    /// empty element.
    /// </summary>
    public class ProjectedCoordinateSystem
    {
    }
}
