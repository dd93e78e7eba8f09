/*
 * Declares EditDicHandler, a delegate that takes only the sender and returns nothing.
 */
namespace Elrozo.Plugin.MapView.Views
{
    public delegate void EditDicHandler(object sender);
}
