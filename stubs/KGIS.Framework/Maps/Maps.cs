// Stand-in for the host platform (KGIS.Framework.Maps[.Handlers]), written for this project: the
// map registry (the map service and the current project), the map service contract that the
// map-view plug-in's map control implements, the map-menu command base and the project events.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using KGIS.Framework.Commands;
using UIShell.OSGi;

namespace KGIS.Framework.Maps
{
    public class MapsManager
    {
        public static MapsManager Instance { get; } = new MapsManager();

        private IMapService mapService;

        // The map service set here, or else the first one a bundle registered.
        public IMapService MapService
        {
            get => mapService ?? BundleRuntime.Instance.GetFirstOrDefaultService<IMapService>();
            set => mapService = value;
        }

        public object CurrProjectInfo { get; set; }
    }

    public interface IMapService
    {
        event EventHandler ProjectClosed;
        event EventHandler OnSelectionChanged;
        event MouseEventHandler MapContainerMouseWheel;
        AxMapControl getAxMapControl();
        object GetProjectInfo();
        void SetFolderPath(string folderPath);
        List<T> GetAllLayerInMap<T>();
        List<T> GetAllVisibleLayerInMap<T>();
        IFeatureLayer GetFeatureLayerByName(string pName);
        IFeatureLayer GetFeatureLayerByLayerName(string layerName);
        IFeatureClass GetFeatureClassByName(string pName);
        void SelectFeature(string layerName, string OIDs, bool IsMoveToCenter = true);
        void FlashShape(IMapControlDefault mapControl, IGeometry geo, int nflashes = 3, int flashInterval = 300);
        System.Drawing.Point PointToScreen(System.Drawing.Point p);
    }

    public abstract class BaseMapMenuCommand : BaseMenuCommand
    {
    }

    public class ProjectArgs : EventArgs
    {
        public ProjectArgs(object project)
        {
            Project = project;
        }

        public object Project { get; }
    }
}

namespace KGIS.Framework.Maps.Handlers
{
    public delegate void OpenedProjectHandler(object sender, KGIS.Framework.Maps.ProjectArgs e);
}
