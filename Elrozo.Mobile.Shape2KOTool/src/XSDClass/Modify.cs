/*
 * Declares an internal class Modify with no members, visible only inside this assembly.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    internal class Modify
    {
    }
}
