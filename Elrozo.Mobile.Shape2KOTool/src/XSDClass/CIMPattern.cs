/*
 * Abstract base for fill patterns, adding nothing to TypeObject.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public abstract class CIMPattern:TypeObject
    {
        protected CIMPattern()
        {
        }
    }
}
