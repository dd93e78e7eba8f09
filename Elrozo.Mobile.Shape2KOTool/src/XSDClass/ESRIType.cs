/*
 * Declares the public class ESRIType, which has no members of its own.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class ESRIType
    {
    }
}
