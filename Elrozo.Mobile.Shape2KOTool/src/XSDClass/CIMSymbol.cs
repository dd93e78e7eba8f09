/*
 * Abstract base for the CIM symbol classes, adding nothing to Symbol.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public abstract class CIMSymbol:Symbol
    {
    }
}
