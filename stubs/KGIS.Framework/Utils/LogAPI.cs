// Stand-in for the host platform (KGIS.Framework.Utils), written for this project: the log, one
// file a day under the program's folder (Log\yyyy-MM-dd.log).
using System;
using System.IO;

namespace KGIS.Framework.Utils
{
    public static class LogAPI
    {
        private static readonly object writeLock = new object();

        public static void Debug(object message)
        {
            try
            {
                string folder = Path.Combine(SysAppPath.GetCurrentAppPath(), "Log");
                lock (writeLock)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                        string.Format("{0:HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine));
                }
            }
            catch (IOException)
            {
                // A log that cannot be written must not stop the caller.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
