/*
 * Declares the concrete Field that the converter uses for JSON without a length property.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class FieldNomal : Field
    {
    }
}
