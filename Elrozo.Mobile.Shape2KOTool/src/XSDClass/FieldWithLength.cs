/*
 * Declares the concrete Field that the converter uses when the JSON carries a length property.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class FieldWithLength : Field
    {
        public int Length { get; set; }
    }
}
