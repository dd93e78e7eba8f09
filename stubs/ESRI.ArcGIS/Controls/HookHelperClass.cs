// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the hook helper,
// which reaches the map and view through the hooked map control.
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Controls
{
    public class HookHelperClass : IHookHelper2, IHookActions
    {
        public object Hook { get; set; }
        public IActiveView ActiveView => (Hook as IMapControl2)?.ActiveView;
        public IMap FocusMap => (Hook as IMapControl2)?.Map;
        public IExtensionManager ExtensionManager => throw new NotImplementedException("stage 2");
        public void DoActionOnMultiple(IArray geometries, esriHookActions action) => throw new NotImplementedException("stage 2");
    }
}
