/*
 * Queues TaskInfo objects and hands each waiting one to a reusable CustomThread. ExeTask is a
 * blocking dispatch loop that returns once every queued task is complete. It sleeps on a shared
 * event that AddTask and each finishing thread signal. FindThread reuses an inactive thread, or
 * adds one up to three times MaxThreadNum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Elrozo.ThreadManager
{
    public class ThreadManager2
    {
        public int ActiveCount
        {
            // Counts threads running a task right now.
            get { return ThreadList.FindAll(f => f.IsActive).Count; }
        }
        private int _ActiveCount;
        private int _MaxThreadNum = -1;
        public int MaxThreadNum
        {
            get
            {
                if (_MaxThreadNum == -1)
                {
                    // -1 means unset and is replaced on the next read; for example 8 processors
                    // give 6, and 2 or fewer give 1.
                    _MaxThreadNum = Math.Max(1, Environment.ProcessorCount - 2);
                }
                return _MaxThreadNum;
            }
            set
            {
                _MaxThreadNum = value;
            }
        }
        private List<TaskInfo> TaskList = new List<TaskInfo>();
        private List<CustomThread> ThreadList = new List<CustomThread>();
        /// <summary>
        /// The pool event starts signalled and is passed to every thread FindThread creates.
        /// </summary>
        private ManualResetEvent _PoolEvent = new ManualResetEvent(true);
        public List<TaskInfo> GetTaskList()
        {
            // This is the same list the dispatcher changes under its lock, not a copy.
            return TaskList;
        }
        public void ExeTask()
        {
            while (true)
            {
                // Reset before checking, so a completion or a new task added after this point wakes
                // the loop.
                _PoolEvent.Reset();
                lock (TaskList)
                {
                    // Completed tasks are dropped first, so the later scans only see pending or
                    // running work.
                    TaskList.RemoveAll(p => p.IsComplete == true);
                    var item = TaskList.FirstOrDefault(f => f.IsWait == true);
                    if (item != null)
                    {
                        var cutomThread = FindThread();
                        if (cutomThread != null)
                        {
                            // One waiting task is dispatched per pass; when no thread is free, the
                            // task stays waiting.
                            cutomThread.Start(item);
                        }
                    }
                    item = TaskList.FirstOrDefault(f => f.IsWait == true);
                    if (item != null) 
                    {
                        // More waiting tasks send the loop straight to the next pass without
                        // waiting on the event.
                        continue;
                    }
                    item = TaskList.FirstOrDefault(f => f.IsComplete == false);
                    // The loop ends only when no task is waiting or running.
                    if (item == null)
                        break;
                }
                _PoolEvent.WaitOne();
            }
        }
        public void AddTask(TaskInfo pTask)
        {
            lock (TaskList)
            {
                TaskList.Add(pTask);
                // Setting the event while holding the lock wakes a dispatcher blocked on it.
                _PoolEvent.Set();
            }
        }
        public CustomThread FindThread()
        {
            lock (ThreadList)
            {
                var newThread = ThreadList.FirstOrDefault(f => f.IsActive == false);
                if (newThread == null)
                {
                    // The limit is three times MaxThreadNum; for example MaxThreadNum 6 allows 18
                    // threads.
                    if (ThreadList.Count < MaxThreadNum * 3)
                    {
                        newThread = new CustomThread(_PoolEvent);
                        ThreadList.Add(newThread);
                        return newThread;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return newThread;
                }
            }
        }
        public void Test(object o) 
        {
        }
        public static void InitThreadList()
        {
        }
    }
}
