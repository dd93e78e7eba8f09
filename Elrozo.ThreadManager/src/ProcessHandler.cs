/*
 * Callback type receiving each progress text CustomProcess reads from worker output.
 */
namespace Elrozo.ThreadManager
{
    public delegate void ProcessHandler(object setp);
}
