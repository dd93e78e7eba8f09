/*
 * Tests of ThreadManager2 and ProcessManager. Tasks queued with AddTask run through ExeTask, and
 * the assertions that follow it rely on ExeTask blocking until the work is done. The
 * ProcessManager test drives a worker script: it checks the progress callback, checks that
 * FindWorker hands out no worker while the only one is busy, and checks that a worker quitting
 * early does not hang ExeTask.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Elrozo.ThreadManager;
using Xunit;

namespace Elrozo.Tests.ThreadManager
{
    public class ThreadManagerTests
    {
        [Fact]
        public void ExeTask_RunsEveryTaskOnPoolThreadsAndTheirCallbacks()
        {
            // One thread cap of 3 for 8 tasks, so finished threads are handed the waiting tasks.
            var manager = new ThreadManager2 { MaxThreadNum = 1 };
            // Keyed by task index and holding the id of the thread that ran it; a concurrent
            // collection because pool threads write to it.
            var ran = new ConcurrentDictionary<int, int>();
            var completed = new ConcurrentBag<int>();
            // Compared against at the end to show that no task ran on the test's own thread.
            int caller = Thread.CurrentThread.ManagedThreadId;
            for (int i = 0; i < 8; i++)
            {
                manager.AddTask(new TaskInfo
                {
                    Parameter = new TaskParameter { TaskStartIdx = i },
                    ExeFun = p => { Thread.Sleep(20); ran[p.TaskStartIdx] = Thread.CurrentThread.ManagedThreadId; },
                    ExeComplatFun = p => completed.Add(p.TaskStartIdx)
                });
            }
            // The counts checked below are only meaningful if this call returns after every task
            // and its completion callback have finished.
            manager.ExeTask();
            Assert.Equal(8, ran.Count);
            Assert.Equal(8, completed.Count);
            Assert.DoesNotContain(caller, ran.Values);
            Assert.Empty(manager.GetTaskList().FindAll(t => !t.IsComplete));
        }

        [Fact]
        public void ExeTask_GoesOnWithTheOtherTasksWhenATaskThrows()
        {
            var manager = new ThreadManager2 { MaxThreadNum = 1 };
            var ran = new ConcurrentBag<int>();
            // The throwing task has no completion callback; only the second task's run is
            // recorded.
            manager.AddTask(new TaskInfo { Parameter = new TaskParameter { TaskStartIdx = 0 }, ExeFun = p => throw new InvalidOperationException() });
            manager.AddTask(new TaskInfo { Parameter = new TaskParameter { TaskStartIdx = 1 }, ExeFun = p => ran.Add(p.TaskStartIdx) });
            // A bounded wait turns a hang into a test failure instead of a stalled run.
            Assert.True(System.Threading.Tasks.Task.Run(() => manager.ExeTask()).Wait(10000));
            Assert.Equal(new[] { 1 }, ran);
        }

        [Fact]
        public void ProcessManager_RunsTaskOnWorkerAndReportsProgress()
        {
            var manager = ProcessManager.Instance;
            manager.WorkerPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "ThreadManager", "worker.sh");
            manager.MaxThreadNum = 1;
            string progress = null;
            CustomProcess whileBusy = null;
            manager.ExeTask("job1", s =>
            {
                progress = (string)s;
                // The only worker is busy and the limit is reached: no worker is handed out.
                whileBusy = manager.FindWorker();
            });
            Assert.Equal("50%", progress);
            Assert.Null(whileBusy);
            // Once ExeTask has returned, the same worker is free again; Exit ends it before the
            // quitting case.
            var idle = manager.FindWorker();
            Assert.NotNull(idle);
            Assert.False(idle.IsBusy);
            idle.Exit();

            // A worker that quits before the end marker ends the task.
            var quitting = System.Threading.Tasks.Task.Run(() => manager.ExeTask("quit"));
            Assert.True(quitting.Wait(10000));
        }
    }
}
