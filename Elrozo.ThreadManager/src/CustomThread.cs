/*
 * Wraps one background MTA thread that runs tasks one at a time and is reused between them. The
 * first Start starts the thread. After a task, the loop closes its gate and marks itself
 * suspended, so a later Start only reopens the gate. After each task, the same loop marks the
 * TaskInfo complete, clears IsActive and signals the pool event shared with the scheduler.
 */
using System;
using System.Threading;

namespace Elrozo.ThreadManager
{
    public class CustomThread
    {
        private TaskInfo Task;
        private Thread thread;
        TaskCallback exeFun;
        TaskCallback complatFun;
        TaskParameter parameter;
        public Thread CurrThread
        {
            get { return thread; }
        }
        /// <summary>
        /// The gate starts open, so the first task runs as soon as the thread starts.
        /// </summary>
        private ManualResetEvent _event = new ManualResetEvent(true);
        private ManualResetEvent _PoolEvent = null;
        public bool IsActive = false;
        public bool IsSuspend = false;
        public CustomThread(ManualResetEvent pPoolEvent)
        {
            _PoolEvent = pPoolEvent;
            // The thread is created here, but it only starts on the first Start.
            thread = new Thread(new ThreadStart(ThreadProc));
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.MTA);

        }
        public void Start(TaskInfo pTask)
        {
            Task = pTask;
            Task.IsWait = false;
            exeFun = pTask.ExeFun;
            parameter = pTask.Parameter;
            complatFun = pTask.ExeComplatFun;
            // Start assumes the thread is new or suspended; a second thread.Start on a running
            // thread throws.
            if (IsSuspend)
            {
                _event.Set();
                IsSuspend = false;
            }
            else
            {
                thread.Start();
            }
            IsActive = true;
            Task.IsWait = false;
        }

        /// <summary>
        /// 线程处理
        /// </summary>
        private void ThreadProc()
        {
            while (true)
            {
                try
                {
                    _event.WaitOne();
                    exeFun(parameter);
                    if (complatFun != null)
                    {
                        // Completion callbacks sharing one delegate instance run one at a time
                        // across threads, while the work callbacks run in parallel.
                        lock (complatFun)
                        {
                            complatFun?.Invoke(parameter);
                        }
                    }
                }
                catch (Exception)
                {
                    // A task that throws leaves the thread suspended for the next task, as a
                    // completed one does.
                }
                // The gate is closed before the flags change, so the next pass blocks until Start
                // opens it again.
                _event.Reset();
                // IsSuspend is set before IsActive clears. A thread picked because it is inactive
                // is therefore already marked suspended, and Start reopens its gate instead of
                // starting it.
                IsSuspend = true;
                Task.IsComplete = true;
                IsActive = false;
                _PoolEvent?.Set();
            }
        }
    }
}
