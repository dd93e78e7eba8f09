/*
 * Holds the add-in's settings as one shared object, kept as JSON in a KMapConfig folder on the
 * system drive and loaded on first use. The Instance getter reads and deserializes that file under
 * a lock. When the file is missing, or its JSON is null, it writes a fresh default object instead.
 * SaveInstance writes the current shared object back over the file, and ResetInstance swaps in
 * defaults before saving. Assigning Url can also change LayerName, FWYear and CurrentYear, because
 * the setter splits an '@'-separated value into parts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elrozo.KMapSDK.Common
{
    public class GlobalConfig
    {
        private static readonly object lockObj = new object();
        private static GlobalConfig _instance = null;


        /// <summary>
        /// The path comes from the systemdrive environment variable, so "C:" gives
        /// C:\KMapConfig\KMapAddIn.json. The folder is created if absent so that later reads and
        /// writes do not fail on a missing directory.
        /// </summary>
        private static string CheckAndCreateDir()
        {
            var systemDrive = System.Environment.GetEnvironmentVariable("systemdrive");
            string parentFolder = systemDrive + "\\KMapConfig";
            if (!System.IO.Directory.Exists(parentFolder))
            {
                System.IO.Directory.CreateDirectory(parentFolder);
            }
            return parentFolder + "\\KMapAddIn.json";
        }

        public void ResetInstance()
        {
            // Although this is an instance method, it replaces the static shared object, so the
            // caller's own reference keeps its old values.
            _instance = new GlobalConfig();
            SaveInstance();
        }

        public static void SaveInstance()
        {
            string path = CheckAndCreateDir();

            // 清空文件
            if (System.IO.File.Exists(path))
            {
                // Opening with Truncate empties the existing file, so the append below writes the
                // whole JSON instead of adding to the old text.
                System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Truncate, System.IO.FileAccess.ReadWrite);
                fs.Close();
            }

            // This serializes the static _instance, not the current object. A null _instance is
            // written as the JSON text null, which the getter later replaces with defaults.
            System.IO.File.AppendAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(_instance));
        }


        public static GlobalConfig Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the object is loaded.
                // The inner test stops a thread that waited on the lock from loading a second
                // time.
                if (_instance == null)
                {
                    lock (lockObj)
                    {
                        if (_instance == null)
                        {
                            string path = CheckAndCreateDir();

                            if (!System.IO.File.Exists(path))
                            {
                                // A failed save is ignored here; _instance already holds defaults,
                                // so callers still get an object.
                                try
                                {
                                    _instance = new GlobalConfig();
                                    SaveInstance();
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                string str = System.IO.File.ReadAllText(path);
                                try
                                {
                                    // On bad JSON the exception is swallowed and defaults are used
                                    // in memory; the file itself is left untouched.
                                    _instance = Newtonsoft.Json.JsonConvert.DeserializeObject<GlobalConfig>(str);

                                    // A file holding the JSON text null deserializes to null, and
                                    // defaults are then written over it.
                                    if (_instance == null)
                                    {
                                        _instance = new GlobalConfig();
                                        SaveInstance();
                                    }
                                }
                                catch (Exception)
                                {
                                    _instance = new GlobalConfig();
                                }
                            }
                        }
                    }
                }
                return _instance;
            }
            // The setter body is empty, so the shared object is only ever assigned by the getter's
            // loading code or by ResetInstance.
            private set
            { }
        }

        /// <summary>
        /// 插件日志路径
        /// </summary>
        [JsonIgnore]
        public string ConfigLogPath
        {
            get
            {
                // This is recomputed on every call and excluded from JSON, so it is never saved or
                // loaded.
                return System.Environment.GetEnvironmentVariable("systemdrive") + "\\KMap\\KMap_log\\";
            }
        }
        /// <summary>
        /// SDK日志路径
        /// </summary>
        [JsonIgnore]
        public string SDKConfigLogPath
        {
            get
            {
                return System.Environment.GetEnvironmentVariable("systemdrive") + "\\KMap\\KMapSDK_log\\";
            }
        }

        private string apiUrl = string.Empty;
        public string Url
        {
            get
            {
                // A null or empty stored value falls back to the built-in endpoint, so Url never
                // returns empty.
                return string.IsNullOrEmpty(apiUrl) ? "http://tiles.example:20012/kmapserver/arcgis/wmts" : apiUrl;
            }
            set
            {
                apiUrl = value;
                // A value without '@' is stored as is and leaves the other fields untouched. For
                // example, "u@layer=A@2020" splits into "u", "layer=A" and "2020". That sets
                // apiUrl to "u", LayerName to "A", and FWYear and CurrentYear to "2020". The
                // setter also runs when Json.NET deserializes the file.
                if (apiUrl != null && apiUrl.Contains("@"))
                {
                    var list = apiUrl.Replace(" ", "").Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // FWYear is cleared first, so a value with no year segment leaves it empty
                    // while CurrentYear keeps its previous value.
                    FWYear = string.Empty;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i == 0)
                        {
                            apiUrl = list[i];
                        }
                        else
                        {
                            if (list[i].ToLower().Contains("layer="))
                            {
                                // Substring(6) drops the first six characters, which are "layer="
                                // when the segment starts with them.
                                LayerName = list[i].Substring(6, list[i].Length - 6);
                            }
                            else
                            {
                                // When several non-layer segments follow, the last one wins.
                                FWYear = list[i];
                                CurrentYear = FWYear;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public fields and properties without JsonIgnore are serialized, so values in the saved
        /// file override these defaults.
        /// </summary>
        public string GroupName = "影像底图";
        /// <summary>
        /// 切片图层名称
        /// </summary>
        public string LayerName = "KMapTiles";
        /// <summary>
        /// 切片图层展示名称
        /// </summary>
        public string LayerShowName = "影像切片";

        /// <summary>
        /// 参考图层组
        /// </summary>
        public string SubGroupName = "参考底图";

        /// <summary>
        /// 切片图层名称
        /// </summary>
        public string LayerName14 = "KMapTile14";
        /// <summary>
        /// 切片图层展示名称
        /// </summary>
        public string LayerShowName14 = "天地图3";
        /// <summary>
        /// 切片图层名称
        /// </summary>
        public string LayerName58 = "KMapTile58";
        /// <summary>
        /// 切片图层展示名称
        /// </summary>
        public string LayerShowName58 = "天地图2";
        /// <summary>
        /// 切片图层名称
        /// </summary>
        public string LayerName911 = "KMapTile911";
        /// <summary>
        /// 切片图层展示名称
        /// </summary>
        public string LayerShowName911 = "天地图1";
        /// <summary>
        /// 当前选择的分幅年份
        /// </summary>
        public string CurrentYear = "";
        /// <summary>
        /// 切换了切片的分幅
        /// </summary>
        public bool  ChangeSX = false;
        public string ChangeSXYear = "";
        public string FWYear { get; set; }
        public List<string> ListYear { get; set; }
        public bool HasChanged { get; set; }
    }
}
