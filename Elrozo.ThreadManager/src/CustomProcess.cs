/*
 * Runs one external worker executable per instance and drives it over redirected standard input
 * and output. The process starts in the constructor and stays up between tasks. ExeTask sends the
 * parameter line and a "TaskStart" line, then reads output until the bytes end with the marker
 * "END!" and a newline. While it reads, it reports the latest bracketed text to the callback.
 * IsBusy is true for the whole of ExeTask, including when it throws. Exit kills the process if it
 * is still running.
 */
using Microsoft.IO;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Elrozo.ThreadManager
{
    public class CustomProcess
    {
        /// <summary>
        /// A single pooled stream manager is shared by all instances; each task takes one stream
        /// from it and disposes it when the using block ends.
        /// </summary>
        readonly static RecyclableMemoryStreamManager streamManager = new RecyclableMemoryStreamManager();
        /// <summary>
        /// Output counts as finished only when the accumulated bytes end exactly with this
        /// five-byte marker.
        /// </summary>
        readonly static byte[] end = new byte[] { (byte)'E', (byte)'N', (byte)'D', (byte)'!', (byte)'\n' };
        public ProcessHandler ProcessCallback;
        /// <summary>
        /// 获取创建时间
        /// </summary>
        public DateTime StartTime { get; private set; } = DateTime.Now;
        private Process process;
        private object lockObj = new object();
        /// <summary>
        /// This one 1 MiB buffer is reused by every read this instance makes.
        /// </summary>
        byte[] buffer = new byte[1024 * 1024];
        public CustomProcess(string pExePath)
        {
            ProcessStartInfo info = new ProcessStartInfo
            {
                FileName = pExePath,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            // The worker starts here, so every instance owns a running process from creation until
            // it exits or Exit kills it.
            process = Process.Start(info);
        }

        /// <summary>
        /// 是否已退出
        /// </summary>
        public bool IsExited
        {
            get { return process.HasExited; }
        }
        /// <summary>
        /// 是否正在占用
        /// </summary>
        public bool IsBusy
        {
            get;
            private set;
        }
        /// <summary>
        /// 执行任务
        /// </summary>
        /// <param name="pParm"></param>
        /// <param name="pProcessCallback"></param>
        public void ExeTask(string pParm, ProcessHandler pProcessCallback)
        {
            ProcessCallback = pProcessCallback;
            IsBusy = true;
            // StartTime is reset for each task, so it holds when the current or last task began,
            // not when the process was created.
            StartTime = DateTime.Now;
            try
            {
                process.StandardInput.WriteLine(pParm);
                // The worker gets the parameter line, then a "TaskStart" line, before any output
                // is read.
                process.StandardInput.WriteLine("TaskStart");
                using (var memoryStream = streamManager.GetStream())
                {
                    // The stream starts empty, so the check fails on the first pass and at least
                    // one read happens.
                    while (!TestEnd(memoryStream))
                    {
                        // A read of zero bytes means the worker closed its output before the end
                        // marker, so the task stops.
                        var length = process.StandardOutput.BaseStream.Read(buffer, 0, buffer.Length);
                        if (length == 0) throw new EndOfStreamException();
                        memoryStream.Write(buffer, 0, length);
                        // The whole output so far is copied and scanned on every pass, so the last
                        // '[' and last ']' win. For example "[10%][20%]" reports "20%", and if
                        // later reads bring no brackets, "20%" is reported again.
                        var readBuffer = memoryStream.ToArray();
                        var len = readBuffer.Length;
                        int startLoc = -1;
                        int endLoc = -1;
                        for (int j = 0; j < len; j++)
                        {
                            if (readBuffer[j] == 0x5B)
                            {
                                startLoc = j;
                            }
                            if (readBuffer[j] == 0x5D)
                            {
                                endLoc = j;
                            }
                        }
                        if (startLoc != -1 && endLoc > startLoc)
                        {
                            // Takes the text between the brackets, for example "[50%]" gives
                            // "50%"; nothing is reported while the last '[' is still unclosed.
                            var txt = System.Text.Encoding.UTF8.GetString(readBuffer, startLoc + 1, endLoc - startLoc - 1);
                            ProcessCallback?.Invoke(txt);
                            // This one-second pause follows each report, so output arriving
                            // meanwhile is picked up by the next read.
                            Thread.Sleep(1000);
                        }
                    }
                    var rBuffer = memoryStream.ToArray();
                    var arrayLength = rBuffer.Length - end.Length;
                    var outLastIndex = 0;
                    for (int j = 0; j < arrayLength; j++)
                    {
                        if (rBuffer[j] == 0x0A)
                        {
                            outLastIndex = j;
                        }
                    }
                    var str = System.Text.Encoding.UTF8.GetString(rBuffer, outLastIndex + 1, arrayLength - outLastIndex - 1);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                IsBusy = false;
            }
        }
        bool TestEnd(MemoryStream memoryStream)
        {
            // Fewer bytes than the marker means the output cannot yet end with it.
            if (memoryStream.Length < end.Length) return false;
            byte[] test = new byte[end.Length];
            // Seeking back and reading the last bytes leaves the position at the end again, so the
            // next Write appends instead of overwriting.
            memoryStream.Seek(-end.Length, SeekOrigin.End);
            memoryStream.Read(test, 0, test.Length);
            if (test.SequenceEqual(end))
            {
                return true;
            }
            else
                return false;
        }
        public void Exit() 
        {
            // Exit kills the process only while it is still running; afterwards IsExited reports
            // true.
            if (!process.HasExited) 
            {
                process.Kill();
            }
        }
    }
}
