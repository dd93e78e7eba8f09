// Stand-in for the host platform (KGIS.Framework.Utils), written for this project: the program's
// paths and its configuration files. Everything lies under the program's folder; the
// configuration folder is Configs\ (created when asked for). The recent-projects list is the XML
// file UcMapControl writes: root projectmessage, one <project ProjectPath LastOpenTime
// ProjectUniqueID> per project, LastOpenTime as "yyyy-M-d H:m:s".
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace KGIS.Framework.Utils
{
    public static class SysAppPath
    {
        public static string SystemConfigName => "SystemConfig.xml";

        public static string GetCurrentAppPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        // Ends with the directory separator: callers append file names to it.
        public static string GetConfigPath()
        {
            string path = Path.Combine(GetCurrentAppPath(), "Configs");
            Directory.CreateDirectory(path);
            return path + Path.DirectorySeparatorChar;
        }

        public static string GetRecentOpenProjectRecordConfigPath()
        {
            return GetConfigPath() + "RecentOpenProjectRecord.xml";
        }

        // The area-update config that 004's AreaConfigHelper reads.
        public static string GetAreaUpdateConfigPath()
        {
            return GetConfigPath() + "AreaUpdateConfig.xml";
        }
    }

    public class SysConfigsOprator
    {
        private const string TimeFormat = "yyyy-M-d H:m:s";

        // The program's app settings (its .exe.config); null when the key is absent.
        public static string GetAppsetingValueByKey(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        // One row per recorded project, newest first: [i, 0] ProjectUniqueID, [i, 1] ProjectPath,
        // [i, 2] LastOpenTime. Equal times keep the later record first.
        public string[,] GetRecentOpenProjectRecordList()
        {
            string configPath = SysAppPath.GetRecentOpenProjectRecordConfigPath();
            if (!File.Exists(configPath))
                return new string[0, 3];
            XmlDocument xml = new XmlDocument();
            xml.Load(configPath);
            var records = xml.SelectNodes("/projectmessage/project").Cast<XmlElement>()
                .Select((e, index) => new { Element = e, Index = index, Time = ParseTime(e.GetAttribute("LastOpenTime")) })
                .OrderByDescending(r => r.Time).ThenByDescending(r => r.Index).ToList();
            string[,] list = new string[records.Count, 3];
            for (int i = 0; i < records.Count; i++)
            {
                list[i, 0] = records[i].Element.GetAttribute("ProjectUniqueID");
                list[i, 1] = records[i].Element.GetAttribute("ProjectPath");
                list[i, 2] = records[i].Element.GetAttribute("LastOpenTime");
            }
            return list;
        }

        public bool JudgeRecentOpenProjectRecordXmlMsgIsExist(string configPath, string projectPath)
        {
            return FindProject(LoadRecords(configPath), projectPath) != null;
        }

        public void UpdateProjectFileOpenTime(string configPath, string projectPath)
        {
            XmlDocument xml = LoadRecords(configPath);
            XmlElement project = FindProject(xml, projectPath);
            if (project == null)
                return;
            project.SetAttribute("LastOpenTime", DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture));
            xml.Save(configPath);
        }

        private static XmlDocument LoadRecords(string configPath)
        {
            XmlDocument xml = new XmlDocument();
            if (File.Exists(configPath))
                xml.Load(configPath);
            return xml;
        }

        // Paths are compared as Windows compares them: without regard to case.
        private static XmlElement FindProject(XmlDocument xml, string projectPath)
        {
            return xml.SelectNodes("/projectmessage/project")?.Cast<XmlElement>()
                .FirstOrDefault(e => string.Equals(e.GetAttribute("ProjectPath"), projectPath, StringComparison.OrdinalIgnoreCase));
        }

        private static DateTime ParseTime(string text)
        {
            DateTime time;
            return DateTime.TryParseExact(text, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time) ? time : DateTime.MinValue;
        }
    }
}
