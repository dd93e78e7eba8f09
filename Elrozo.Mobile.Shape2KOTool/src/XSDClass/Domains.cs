/*
 * Declares the public class Domains, which has no fields, properties or methods of its own.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class Domains
    {
    }
}
