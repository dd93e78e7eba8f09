// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the map control
// object (the hook that AxMapControl.Object hands out; also made on its own to read .lyr files).
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public class MapControlClass : IMapControlDefault, IMapControlEvents2_Event
    {
        public event IMapControlEvents2_OnExtentUpdatedEventHandler OnExtentUpdated;

        public object Object => this;
        public IActiveView ActiveView => throw new NotImplementedException("stage 2");
        public IMap Map { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public ITool CurrentTool { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public esriUnits MapUnits => throw new NotImplementedException("stage 2");
        public ISpatialReference SpatialReference { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public double MapScale { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public string DocumentFilename { get; set; }
        public object CustomProperty { get; set; }
        public bool AutoKeyboardScrolling { get; set; }
        public bool AutoMouseWheel { get; set; }
        public ILayer get_Layer(int index) => throw new NotImplementedException("stage 2");
        public void AddLayerFromFile(string lyrPath, int toIndex) => throw new NotImplementedException("stage 2");
        public bool CheckMxFile(string fileName) => throw new NotImplementedException("stage 2");
        public void CenterAt(IPoint centerPoint) => throw new NotImplementedException("stage 2");
        public void FromMapPoint(IPoint pt, ref int x, ref int y) => throw new NotImplementedException("stage 2");
        public void FlashShape(IGeometry Shape, int nFlashes, int flashInterval, object Symbol) => throw new NotImplementedException("stage 2");
    }
}
