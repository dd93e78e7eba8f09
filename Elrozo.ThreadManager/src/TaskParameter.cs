/*
 * Data passed to a task's callbacks. The same object reaches both the work and completion
 * callbacks, so Result set during the work can be read on completion.
 */
namespace Elrozo.ThreadManager
{
    public class TaskParameter
    {
        /// <summary>
        /// 任务起始索引
        /// </summary>
        public int TaskStartIdx 
        {
            get; set;
        }
        /// <summary>
        /// 任务结束索引
        /// </summary>
        public int TaskEndIdx 
        {
            get; set;
        }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName
        {
            get; set;
        }
        /// <summary>
        /// 任务编码
        /// </summary>
        public string TaskCode 
        {
            get; set;
        }
        public object Data 
        {
            get; set;
        }
        public object TaskConfig 
        {
            get; set;
        }
        /// <summary>
        /// 子任务
        /// </summary>
        public TaskParameter SubTask 
        {
            get; set;
        }
        /// <summary>
        /// 任务执行结果
        /// </summary>
        public TaskResult Result 
        {
            get; set;
        }
        /// <summary>
        /// OutPath is the only property declared virtual, so derived parameter types can override
        /// it.
        /// </summary>
        public virtual string OutPath 
        {
            get; set;
        }
    }
}
