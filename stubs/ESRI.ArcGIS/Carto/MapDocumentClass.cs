// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the map document.
using System;

namespace ESRI.ArcGIS.Carto
{
    public class MapDocumentClass : IMapDocument
    {
        public IPageLayout PageLayout => throw new NotImplementedException("stage 2");
        public bool UsesRelativePaths => throw new NotImplementedException("stage 2");
        public IMap get_Map(int mapIndex) => throw new NotImplementedException("stage 2");
        public bool get_IsPresent(string sDocument) => throw new NotImplementedException("stage 2");
        public bool get_IsReadOnly(string sDocument) => throw new NotImplementedException("stage 2");
        public bool get_IsPasswordProtected(string sDocument) => throw new NotImplementedException("stage 2");
        public void Open(string sDocument, string bsPassword) => throw new NotImplementedException("stage 2");
        public void ReplaceContents(IMxdContents pObject) => throw new NotImplementedException("stage 2");
        public void SetActiveView(IActiveView ActiveView) => throw new NotImplementedException("stage 2");
        public void Save(bool bUseRelativePaths, bool bCreateThumnbail) => throw new NotImplementedException("stage 2");
        public void Close() => throw new NotImplementedException("stage 2");
    }
}
