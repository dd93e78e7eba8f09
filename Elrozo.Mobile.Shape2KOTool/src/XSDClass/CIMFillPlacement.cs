/*
 * Abstract base shared by fill placement types, adding nothing to TypeObject.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public abstract class CIMFillPlacement:TypeObject
    {
        protected CIMFillPlacement()
        {
        }
    }
}
