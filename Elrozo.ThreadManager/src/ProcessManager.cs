using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Elrozo.ThreadManager
{
    /// <summary>
    /// Singleton that hands out idle worker processes up to a fixed count.
    /// </summary>
    public class ProcessManager
    {
        /// <summary>
        /// 工作进程地址
        /// </summary>
        public string WorkerPath { get; set; }
        /// <summary>
        /// 最大进程数
        /// </summary>
        private int _MaxThreadNum = -1;
        public int MaxThreadNum
        {
            get
            {
                if (_MaxThreadNum == -1)
                {
                    // Defaults to two fewer than the processor count, but never fewer than one worker.
                    _MaxThreadNum = Math.Max(1, Environment.ProcessorCount - 2);
                }
                return _MaxThreadNum;
            }
            set
            {
                _MaxThreadNum = value;
            }
        }
        private static readonly object lockObj = new object();
        public static ProcessManager Instance { get; } = new ProcessManager();
        List<CustomProcess> ProcessList = new List<CustomProcess>();
         ProcessManager() 
        {         
        }
        /// <summary>
        /// 执行任务
        /// </summary>
        /// <param name="pParm"></param>
        /// <param name="ProcessCallback"></param>
        public void ExeTask(string pParm, ProcessHandler ProcessCallback = null)
        {
            // Returns null when every worker is busy and the limit is reached; the lookup is then
            // repeated until a worker becomes free.
            var cutomProcess = FindWorker();
            while (cutomProcess == null)
            {
                cutomProcess = FindWorker();
            }
            try
            {
                // Runs synchronously on the caller's thread until the worker prints the end
                // marker; exceptions are swallowed here.
                cutomProcess.ExeTask(pParm, ProcessCallback);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 查询空闲进程
        /// </summary>
        /// <returns></returns>
        public CustomProcess FindWorker()
        {
            // The lock makes checking busy or count and creating a worker one step, so two callers
            // cannot take the same idle worker.
            lock (lockObj)
            {
                // Every lookup waits one second while holding the lock, so concurrent callers are
                // served one at a time.
                Thread.Sleep(1000);
                // Workers whose process has exited are dropped so they do not count against the
                // limit.
                ProcessList.RemoveAll(p => p.IsExited);
                foreach (var item in ProcessList)
                {
                    if (item.IsExited) 
                    {
                        continue;
                    }
                    if (!item.IsBusy)
                    {
                        return item;
                    }
                }
                ProcessList.RemoveAll(p => p.IsExited);
                if (ProcessList.Count < MaxThreadNum)
                {
                    // A new worker is returned without being marked busy; only ExeTask sets that.
                    var newProcess = new CustomProcess(WorkerPath);
                    ProcessList.Add(newProcess);
                    return newProcess;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
