// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the hook helper,
// which reaches the map, the view and the extensions (the snapping environment) through the
// hooked map control, and acts on geometries (flash, pan to, zoom to).
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Controls
{
    public class HookHelperClass : IHookHelper2, IHookActions
    {
        public object Hook { get; set; }
        public IActiveView ActiveView => (Hook as IMapControl2)?.ActiveView;
        public IMap FocusMap => (Hook as IMapControl2)?.Map;
        public IExtensionManager ExtensionManager => Hook is MapControlClass control ? new ExtensionManagerClass(control) : null;

        public void DoActionOnMultiple(IArray geometries, esriHookActions action)
        {
            if (!(Hook is MapControlClass control) || geometries == null)
                return;
            IEnvelope extent = null;
            for (int i = 0; i < geometries.Count; i++)
            {
                IGeometry g = geometries.get_Element(i) as IGeometry;
                if (g == null || g.IsEmpty)
                    continue;
                if (action == esriHookActions.esriHookActionsFlash)
                    control.FlashShape(g, 2, 200, null);
                extent = MapHelper.Union(extent, g.Envelope);
            }
            if (extent == null || action == esriHookActions.esriHookActionsFlash)
                return;
            if (action == esriHookActions.esriHookActionsZoom && extent.XMax > extent.XMin && extent.YMax > extent.YMin)
                control.ActiveView.Extent = extent;
            else
                control.CenterAt(new PointClass { X = (extent.XMin + extent.XMax) / 2, Y = (extent.YMin + extent.YMax) / 2 });
        }
    }

    // The extensions of a map control: the snapping environment, found by its class id.
    internal class ExtensionManagerClass : IExtensionManager
    {
        private readonly MapControlClass control;

        internal ExtensionManagerClass(MapControlClass control)
        {
            this.control = control;
        }

        public IExtension FindExtension(object nameOrID)
        {
            string id = (nameOrID as IUID)?.Value?.ToString() ?? nameOrID as string;
            return string.Equals(id, SnappingEnvironmentClass.ClassId, System.StringComparison.OrdinalIgnoreCase) ? control.Snapping : null;
        }
    }
}
