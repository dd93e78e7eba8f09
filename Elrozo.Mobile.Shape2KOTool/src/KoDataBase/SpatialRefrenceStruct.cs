using System;
using System.Collections.Generic;
using System.IO;

namespace Elrozo.Mobile.Shape2KOTool.KoDataBase
{
    /// <summary>
    /// 坐标系统: a known coordinate system, its name and its .prj WKT text.
    /// </summary>
    public class SpatialRefrenceStruct
    {
        public string Name { get; set; }
        public string WKT { get; set; }

        /// <summary>
        /// Reads the known coordinate systems shipped as SpatialReferences.txt, one a line: the
        /// name, a tab, the WKT.
        /// </summary>
        public static List<SpatialRefrenceStruct> GetAllData()
        {
            List<SpatialRefrenceStruct> result = new List<SpatialRefrenceStruct>();
            using (Stream stream = typeof(SpatialRefrenceStruct).Assembly.GetManifestResourceStream("SpatialReferences.txt"))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split('\t');
                    result.Add(new SpatialRefrenceStruct { Name = parts[0], WKT = parts[1] });
                }
            }
            return result;
        }
    }
}
