/*
 * Declares Names with no members; DEFeatureClassInfo uses it for relationship class names and
 * filtered field names.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class Names
    {
    }
}
