using System;
using System.IO;
using System.Threading;
using Elrozo.ThreadManager;

namespace ThreadManager.Example
{
    /// <summary>
    /// Runs a few tasks on the thread pool, then one task on a worker process (the worker given as
    /// the first argument, else the bundled worker.sh).
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var pool = new ThreadManager2 { MaxThreadNum = 1 };
            for (int i = 1; i <= 5; i++)
            {
                pool.AddTask(new TaskInfo
                {
                    Parameter = new TaskParameter { TaskName = "task " + i, TaskStartIdx = i },
                    ExeFun = p => p.Result = new TaskResult { Code = 0, Data = p.TaskStartIdx * p.TaskStartIdx },
                    ExeComplatFun = p => Console.WriteLine("{0} done on thread {1}: {2}", p.TaskName, Thread.CurrentThread.ManagedThreadId, p.Result.Data)
                });
            }
            pool.ExeTask();
            Console.WriteLine("All pool tasks complete.");

            var processes = ProcessManager.Instance;
            processes.WorkerPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "worker.sh");
            processes.MaxThreadNum = 1;
            processes.ExeTask("convert", step => Console.WriteLine("worker: " + step));
            Console.WriteLine("Worker task complete.");
            processes.FindWorker()?.Exit();
        }
    }
}
