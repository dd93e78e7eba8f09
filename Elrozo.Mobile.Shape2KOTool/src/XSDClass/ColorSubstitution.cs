/*
 * Abstract base for the colour substitutions listed on a tiled pattern.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public abstract class ColorSubstitution:TypeObject
    {
    }
}
