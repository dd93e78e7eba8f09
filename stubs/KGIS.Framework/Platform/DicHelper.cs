// Stand-in for the host platform (KGIS.Framework.Platform), written for this project: the data
// dictionary (code lists) and its entries.
using System;
using System.Collections.Generic;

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
        public List<DataDicTionary> GetAllDic() => throw new NotImplementedException("stage 2");
        public List<DataDicTionary> GetDic(DicTypeEnum dicType, bool isGroup) => throw new NotImplementedException("stage 2");
        public List<DataDicTionary> GetNoGroupDic(DicTypeEnum dicType, List<DataDicTionary> dics) => throw new NotImplementedException("stage 2");
    }
}
