/*
 * Holds one queued task: its parameter, its work callback, its completion callback, and flags the
 * scheduler reads.
 */
namespace Elrozo.ThreadManager
{
    public class TaskInfo
    {
        public TaskParameter Parameter { get; set; }
        /// <summary>
        /// 需要处理的方法
        /// </summary>
        public TaskCallback ExeFun;
        /// <summary>
        /// 每个任务执行完成是执行该方法
        /// </summary>
        public TaskCallback ExeComplatFun;
        /// <summary>
        /// A new task is waiting and incomplete; CustomThread.Start clears IsWait, and the thread
        /// sets IsComplete after the callbacks.
        /// </summary>
        private bool _IsWait = true;
        private bool _IsComplete = false;
        public bool IsWait
        {
            get { return _IsWait; }
            set { _IsWait = value; }
        }
        public bool IsComplete
        {
            get { return _IsComplete; }
            set { _IsComplete = value; }
        }
    }

}
