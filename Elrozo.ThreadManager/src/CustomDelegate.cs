/*
 * Nests a delegate type taking two objects, a control and a value, and returning nothing.
 */
namespace Elrozo.ThreadManager
{
    public class CustomDelegate
    {
        public delegate void UpdateControlDelegate(object control, object value);
    }
}
