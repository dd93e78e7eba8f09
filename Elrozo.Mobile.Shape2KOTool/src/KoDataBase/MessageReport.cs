/*
 * Delegate for callbacks that take a message text and an optional count, default 0.
 */
using System.Windows.Forms;

namespace Elrozo.Mobile.Shape2KOTool.KoDataBase
{
    public delegate void MessageReport(string msg, int count = 0);
}
