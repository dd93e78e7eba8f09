/*
 * Declares a callback delegate taking one object and returning nothing.
 */
namespace Elrozo.ThreadManager
{
    public delegate void TaskParameterCallback(object obj);
}
