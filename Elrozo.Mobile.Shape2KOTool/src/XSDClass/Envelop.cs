/*
 * Holds a single double, MaxX, which starts at 0 and has no other behaviour.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class Envelop
    {
        public double MaxX { get; set; }
    }
}
