/*
 * Callback type CustomThread calls with a task's parameter, for work and completion.
 */
namespace Elrozo.ThreadManager
{
    public delegate void TaskCallback(TaskParameter parm);

}
