// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the built-in map
// commands and tools the code creates or subclasses (their members are virtual, as in the engine):
// clear selection, zoom to selected, refresh, pan (dragging the extent) and identify. The editing
// ones are in EditCommandClasses.cs.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public abstract class BuiltInCommand : ICommand
    {
        private readonly string caption;
        private readonly HookHelperClass hookHelper = new HookHelperClass();

        protected BuiltInCommand(string caption)
        {
            this.caption = caption;
        }

        internal IMap FocusMap => hookHelper.FocusMap;
        internal IActiveView ActiveView => hookHelper.ActiveView;
        internal double Resolution => (FocusMap as MapClass)?.Display.Transformation.Resolution ?? 1;
        internal IPoint ToMapPoint(int x, int y) => ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);
        internal static IPoint Center(IEnvelope e) => new PointClass { X = (e.XMin + e.XMax) / 2, Y = (e.YMin + e.YMax) / 2 };

        // Shifts the view's extent by map units.
        internal void MoveBy(double dx, double dy)
        {
            IEnvelope e = ActiveView.Extent;
            ActiveView.Extent = new EnvelopeClass { XMin = e.XMin + dx, XMax = e.XMax + dx, YMin = e.YMin + dy, YMax = e.YMax + dy, SpatialReference = e.SpatialReference };
        }

        /// <summary>
        /// Every command reports 0 as its bitmap, so none has an icon, unlike the engine's built-in
        /// commands, which supply their own.
        /// </summary>
        public virtual int Bitmap => 0;
        public virtual string Caption => caption;
        public virtual string Category => "Controls";
        public virtual bool Checked => false;
        public virtual bool Enabled => FocusMap != null;
        public virtual int HelpContextID => 0;
        public virtual string HelpFile => null;
        public virtual string Message => caption;
        public virtual string Name => GetType().Name;
        public virtual string Tooltip => caption;

        public virtual void OnClick()
        {
        }

        public virtual void OnCreate(object hook) => hookHelper.Hook = hook;
    }

    public abstract class BuiltInTool : BuiltInCommand, ITool
    {
        protected BuiltInTool(string caption) : base(caption)
        {
        }

        public virtual int Cursor => 0;
        public virtual bool Deactivate() => true;
        public virtual bool OnContextMenu(int x, int y) => false;

        public virtual void OnDblClick()
        {
        }

        public virtual void OnKeyDown(int keyCode, int shift)
        {
        }

        public virtual void OnKeyUp(int keyCode, int shift)
        {
        }

        public virtual void OnMouseDown(int button, int shift, int x, int y)
        {
        }

        public virtual void OnMouseMove(int button, int shift, int x, int y)
        {
        }

        public virtual void OnMouseUp(int button, int shift, int x, int y)
        {
        }

        public virtual void Refresh(int hdc)
        {
        }
    }

    public class ControlsClearSelectionCommandClass : BuiltInCommand, ControlsClearSelectionCommand
    {
        public ControlsClearSelectionCommandClass() : base("Clear Selected Features") { }
        public override bool Enabled => FocusMap != null && FocusMap.SelectionCount > 0;

        public override void OnClick()
        {
            FocusMap.ClearSelection();
            ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, null);
        }
    }

    // Zooms to the envelope of the selected features (a single point is only centred on).
    public class ControlsZoomToSelectedCommandClass : BuiltInCommand
    {
        public ControlsZoomToSelectedCommandClass() : base("Zoom To Selected Features") { }
        public override bool Enabled => FocusMap != null && FocusMap.SelectionCount > 0;

        public override void OnClick()
        {
            IEnvelope extent = null;
            IEnumFeature features = (IEnumFeature)FocusMap.FeatureSelection;
            IFeature f;
            while ((f = features.Next()) != null)
                if (f.Shape != null && !f.Shape.IsEmpty)
                    extent = MapHelper.Union(extent, f.Shape.Envelope);
            if (extent == null)
                return;
            double dx = (extent.XMax - extent.XMin) * 0.05, dy = (extent.YMax - extent.YMin) * 0.05;
            if (dx > 0 || dy > 0)
                ActiveView.Extent = new EnvelopeClass { XMin = extent.XMin - dx, XMax = extent.XMax + dx, YMin = extent.YMin - dy, YMax = extent.YMax + dy, SpatialReference = extent.SpatialReference };
            else
                MoveBy(extent.XMin - Center(ActiveView.Extent).X, extent.YMin - Center(ActiveView.Extent).Y);
        }
    }

    public class ControlsMapRefreshViewCommandClass : BuiltInCommand
    {
        public ControlsMapRefreshViewCommandClass() : base("Refresh View") { }
        public override void OnClick() => ActiveView.Refresh();
    }

    // Dragging with the left button moves the extent so the point grabbed stays under the mouse.
    public class ControlsMapPanToolClass : BuiltInTool
    {
        private IPoint grabbed;

        public ControlsMapPanToolClass() : base("Pan") { }

        public override void OnMouseDown(int button, int shift, int x, int y)
        {
            if (button == 1)
                grabbed = ToMapPoint(x, y);
        }

        public override void OnMouseMove(int button, int shift, int x, int y)
        {
            if (grabbed == null)
                return;
            IPoint now = ToMapPoint(x, y);
            MoveBy(grabbed.X - now.X, grabbed.Y - now.Y);
        }

        public override void OnMouseUp(int button, int shift, int x, int y)
        {
            if (button != 1 || grabbed == null)
                return;
            OnMouseMove(button, shift, x, y);
            grabbed = null;
        }

        public override bool Deactivate()
        {
            grabbed = null;
            return true;
        }
    }

    // A click lists the attributes of the features under it in the visible feature layers.
    public class ControlsMapIdentifyToolClass : BuiltInTool
    {
        public ControlsMapIdentifyToolClass() : base("Identify") { }
        public override bool Enabled => FocusMap != null && FocusMap.LayerCount > 0;

        public override void OnMouseUp(int button, int shift, int x, int y)
        {
            if (button != 1)
                return;
            IPoint point = ToMapPoint(x, y);
            List<KeyValuePair<string, string>> rows = new List<KeyValuePair<string, string>>();
            foreach (IFeatureLayer layer in MapHelper.VisibleFeatureLayers(FocusMap))
            {
                IArray found = (layer as IIdentify)?.Identify(point);
                for (int i = 0; i < (found?.Count ?? 0); i++)
                {
                    IRow row = ((IRowIdentifyObject)found.get_Element(i)).Row;
                    for (int j = 0; j < row.Fields.FieldCount; j++)
                        if (row.Fields.get_Field(j).Type != esriFieldType.esriFieldTypeGeometry)
                            rows.Add(new KeyValuePair<string, string>(layer.Name + " [" + row.OID + "] " + row.Fields.get_Field(j).Name, row.get_Value(j)?.ToString()));
                }
            }
            ValueDialog.Show(Caption, rows, false);
        }
    }
}
