// Stand-in for the host platform (KGIS.Framework.Maps), written for this project: keeps the map
// control, the page layout control and the framework's controls (the layer tree) on one map.
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;

namespace KGIS.Framework.Maps
{
    public class ControlsSynchronizer
    {
        private readonly IMapControl3 mapControl;

        public ControlsSynchronizer(IMapControl3 mapControl, IPageLayoutControlDefault pageLayoutControl)
        {
            this.mapControl = mapControl;
            PageLayoutControl = pageLayoutControl;
        }

        public IPageLayoutControlDefault PageLayoutControl { get; }

        public void AddFrameworkControl(object control) => throw new NotImplementedException("stage 2");
        public void ActivateMap() => throw new NotImplementedException("stage 2");
        public void ReplaceMap(IMap newMap) => throw new NotImplementedException("stage 2");
    }
}
