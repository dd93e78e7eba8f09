/*
 * Declares PropertySetProperty with no members; PropertySet keeps a list of them.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class PropertySetProperty
    {
    }
}
