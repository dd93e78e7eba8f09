// Stand-in for the host platform (KGIS.Framework.Maps), written for this project: keeps the map
// control and the framework's controls (the layer tree) on one map. The page layout control is
// only held: no caller gives one (the map view passes null), and the stand-in engine has no page
// layout to put a map in.
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;

namespace KGIS.Framework.Maps
{
    public class ControlsSynchronizer
    {
        private readonly IMapControl3 mapControl;
        private readonly List<object> frameworkControls = new List<object>();

        public ControlsSynchronizer(IMapControl3 mapControl, IPageLayoutControlDefault pageLayoutControl)
        {
            this.mapControl = mapControl;
            PageLayoutControl = pageLayoutControl;
        }

        public IPageLayoutControlDefault PageLayoutControl { get; }

        // A layer tree (ITOCControl) follows the map control from now on.
        public void AddFrameworkControl(object control)
        {
            if (control == null || frameworkControls.Contains(control))
                return;
            frameworkControls.Add(control);
            (control as ITOCControl)?.SetBuddyControl(mapControl.Object);
        }

        // Makes the map control the active one: the framework controls are buddied to it.
        public void ActivateMap()
        {
            foreach (object control in frameworkControls)
                (control as ITOCControl)?.SetBuddyControl(mapControl.Object);
        }

        // Puts the new map into the map control, keeping the map's own spatial reference and
        // extent (the control would otherwise fit it anew), and reactivates the map control.
        public void ReplaceMap(IMap newMap)
        {
            if (newMap == null)
                return;
            IActiveView view = newMap as IActiveView;
            var extent = view?.Extent;
            var spatialReference = newMap.SpatialReference;
            mapControl.Map = newMap;
            if (spatialReference != null)
                mapControl.SpatialReference = spatialReference;
            if (extent != null && !extent.IsEmpty)
                mapControl.ActiveView.Extent = extent;
            ActivateMap();
            mapControl.ActiveView.Refresh();
        }
    }
}
