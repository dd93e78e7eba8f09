// Stand-in for the host platform (KGIS.Framework.Utils), written for this project: the program's
// paths and its configuration files (app settings, the recent-projects list).
using System;

namespace KGIS.Framework.Utils
{
    public static class SysAppPath
    {
        public static string SystemConfigName => throw new NotImplementedException("stage 2");
        public static string GetCurrentAppPath() => throw new NotImplementedException("stage 2");
        public static string GetConfigPath() => throw new NotImplementedException("stage 2");
        public static string GetRecentOpenProjectRecordConfigPath() => throw new NotImplementedException("stage 2");
        public static string GetAreaUpdateConfigPath() => throw new NotImplementedException("stage 2");
    }

    public class SysConfigsOprator
    {
        public static string GetAppsetingValueByKey(string key) => throw new NotImplementedException("stage 2");
        public string[,] GetRecentOpenProjectRecordList() => throw new NotImplementedException("stage 2");
        public bool JudgeRecentOpenProjectRecordXmlMsgIsExist(string configPath, string projectPath) => throw new NotImplementedException("stage 2");
        public void UpdateProjectFileOpenTime(string configPath, string projectPath) => throw new NotImplementedException("stage 2");
    }
}
