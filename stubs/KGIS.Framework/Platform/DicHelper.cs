// Stand-in for the host platform (KGIS.Framework.Platform), written for this project: the data
// dictionaries (code lists), read from Configs\DataDic.txt under the program's folder. The file
// is UTF-8 text, one entry a line, fields separated by tabs:
//   dictionary<TAB>CODE<TAB>NAME[<TAB>parent CODE]
// where dictionary is a DicTypeEnum member name and the parent code, when given, puts the entry
// under an entry of the same dictionary (the tree of the grouped form). Empty lines and lines
// starting with # are skipped.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using KGIS.Framework.Utils;

namespace KGIS.Framework.Platform
{
    public class DataDicTionary
    {
        public string CODE { get; set; }
        public string NAME { get; set; }
        public string DisplayName { get; set; }
        public List<DataDicTionary> SubDic { get; set; }
    }

    public class DicHelper
    {
        // One node per dictionary in the file: CODE and NAME are the dictionary's name, SubDic
        // its entries as a tree.
        public List<DataDicTionary> GetAllDic()
        {
            string path = SysAppPath.GetConfigPath() + "DataDic.txt";
            var rows = File.Exists(path)
                ? File.ReadAllLines(path, Encoding.UTF8).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(l => l.Split('\t')).Where(f => f.Length >= 3).ToList()
                : new List<string[]>();
            var dics = new List<DataDicTionary>();
            foreach (var type in rows.GroupBy(f => f[0].Trim()))
            {
                var entries = type.Select(f => new
                {
                    Parent = f.Length > 3 ? f[3].Trim() : string.Empty,
                    Dic = new DataDicTionary { CODE = f[1].Trim(), NAME = f[2].Trim(), DisplayName = f[2].Trim() + "(" + f[1].Trim() + ")", SubDic = new List<DataDicTionary>() }
                }).ToList();
                var byCode = entries.GroupBy(e => e.Dic.CODE).ToDictionary(g => g.Key, g => g.First().Dic);
                var roots = new List<DataDicTionary>();
                foreach (var entry in entries)
                {
                    DataDicTionary parent;
                    if (entry.Parent.Length > 0 && entry.Parent != entry.Dic.CODE && byCode.TryGetValue(entry.Parent, out parent))
                        parent.SubDic.Add(entry.Dic);
                    else
                        roots.Add(entry.Dic);
                }
                dics.Add(new DataDicTionary { CODE = type.Key, NAME = type.Key, DisplayName = type.Key, SubDic = roots });
            }
            return dics;
        }

        // isGroup: the entries as a tree; otherwise every entry in one list, parents first.
        public List<DataDicTionary> GetDic(DicTypeEnum dicType, bool isGroup)
        {
            List<DataDicTionary> all = GetAllDic();
            return isGroup ? Find(dicType, all)?.SubDic ?? new List<DataDicTionary>() : GetNoGroupDic(dicType, all);
        }

        // The entries of one dictionary out of GetAllDic's list, in one list.
        public List<DataDicTionary> GetNoGroupDic(DicTypeEnum dicType, List<DataDicTionary> dics)
        {
            var list = new List<DataDicTionary>();
            DataDicTionary dic = Find(dicType, dics);
            if (dic != null)
                Flatten(dic.SubDic, list);
            return list;
        }

        private static DataDicTionary Find(DicTypeEnum dicType, List<DataDicTionary> dics)
        {
            return dics?.FirstOrDefault(d => d.CODE == dicType.ToString());
        }

        private static void Flatten(List<DataDicTionary> dics, List<DataDicTionary> list)
        {
            foreach (DataDicTionary dic in dics)
            {
                list.Add(dic);
                Flatten(dic.SubDic, list);
            }
        }
    }
}
