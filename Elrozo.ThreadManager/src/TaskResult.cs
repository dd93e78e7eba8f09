namespace Elrozo.ThreadManager
{
    /// <summary>
    /// Outcome of a task; only 0 and -1 are defined for Code.
    /// </summary>
    public class TaskResult
    {
        /// <summary>
        /// 代码：0成功  -1失败
        /// </summary>
        public int Code 
        { 
            get; set;
        }
        /// <summary>
        /// 消息
        /// </summary>
        public string Message 
        { 
            get; set;
        }
        /// <summary>
        /// 数据
        /// </summary>
        public object Data 
        { 
            get; set;
        }
    }
}
