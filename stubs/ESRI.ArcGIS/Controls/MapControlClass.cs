// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the map control
// object (the hook that AxMapControl.Object hands out; also made on its own to read .lyr files).
// It shows one map (a new one at first) in a window of the size its host gives (800 x 600 pixels
// without a host), keeps the current tool and raises the extent, map and selection events.
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public class MapControlClass : IMapControlDefault, IMapControlEvents2_Event
    {
        private MapClass map;
        private Control host;
        private ITool currentTool;
        private int width = 800, height = 600;
        private bool resizing;
        private SnappingEnvironmentClass snapping;

        public event IMapControlEvents2_OnExtentUpdatedEventHandler OnExtentUpdated;
        public event IMapControlEvents2_OnMapReplacedEventHandler OnMapReplaced;
        public event IMapControlEvents2_OnSelectionChangedEventHandler OnSelectionChanged;

        public MapControlClass()
        {
            Map = new MapClass();
        }

        // The window the map is drawn in (AxMapControl), if any.
        internal Control Host
        {
            get => host;
            set
            {
                host = value;
                map.Display.Window = value;
            }
        }
        internal MapClass MapObject => map;
        internal SnappingEnvironmentClass Snapping => snapping ?? (snapping = new SnappingEnvironmentClass(this));

        public object Object => this;
        public IActiveView ActiveView => map;

        // A new map keeps its own extent, fitted to this window.
        public IMap Map
        {
            get => map;
            set
            {
                MapClass next = value as MapClass ?? throw new ArgumentException("the map control shows maps made by MapClass");
                if (map != null)
                {
                    map.ExtentChanged -= MapExtentChanged;
                    map.Invalidated -= Invalidate;
                    map.SelectionChanged -= MapSelectionChanged;
                    map.Display.Window = null;
                }
                IEnvelope extent = next.HasExtent ? next.Extent : null;
                map = next;
                map.Display.Window = host;
                map.Display.Transformation.SetDeviceSize(width, height);
                if (extent != null)
                    map.Extent = extent;
                map.ExtentChanged += MapExtentChanged;
                map.Invalidated += Invalidate;
                map.SelectionChanged += MapSelectionChanged;
                OnMapReplaced?.Invoke(map);
                Invalidate();
            }
        }

        // The old tool is deactivated (it may refuse), then the new tool is clicked.
        public ITool CurrentTool
        {
            get => currentTool;
            set
            {
                if (value == currentTool)
                    return;
                if (currentTool != null && !currentTool.Deactivate())
                    throw new InvalidOperationException("Current tool will not deactivate");
                currentTool = value;
                (value as ICommand)?.OnClick();
            }
        }

        public esriUnits MapUnits => map.MapUnits;

        public ISpatialReference SpatialReference
        {
            get => map.SpatialReference;
            set => map.SpatialReference = value;
        }

        public double MapScale
        {
            get => map.MapScale;
            set => map.MapScale = value;
        }

        public string DocumentFilename { get; set; }
        public object CustomProperty { get; set; }
        public bool AutoKeyboardScrolling { get; set; } = true;
        public bool AutoMouseWheel { get; set; } = true;
        public ILayer get_Layer(int index) => map.get_Layer(index);

        public void AddLayerFromFile(string lyrPath, int toIndex)
        {
            ILayer layer = MapDocumentFormat.ReadLayerFile(lyrPath) ?? throw new ArgumentException("the layer file holds no layer: " + lyrPath);
            map.AddLayer(layer);
            map.MoveLayer(layer, toIndex);
        }

        public bool CheckMxFile(string fileName) => MapDocumentFormat.IsMapDocument(fileName);

        public void CenterAt(IPoint centerPoint)
        {
            IEnvelope e = map.Extent;
            double w = (e.XMax - e.XMin) / 2, h = (e.YMax - e.YMin) / 2;
            map.Extent = new EnvelopeClass { XMin = centerPoint.X - w, XMax = centerPoint.X + w, YMin = centerPoint.Y - h, YMax = centerPoint.Y + h, SpatialReference = e.SpatialReference };
        }

        public void FromMapPoint(IPoint pt, ref int x, ref int y) => map.Display.Transformation.FromMapPoint(pt, out x, out y);

        // Draws the shape over the map and takes it away again, nFlashes times.
        public void FlashShape(IGeometry Shape, int nFlashes, int flashInterval, object Symbol)
        {
            if (Host == null || !Host.IsHandleCreated || !Host.Visible || Shape == null)
                return;
            Color color = ScreenDisplayClass.ToColor((Symbol as IMarkerSymbol)?.Color ?? (Symbol as ILineSymbol)?.Color ?? (Symbol as IFillSymbol)?.Color, Color.Lime);
            for (int i = 0; i < nFlashes; i++)
            {
                using (Graphics g = Host.CreateGraphics())
                    MapPainter.Draw(g, map.Display.Transformation, Shape, color, 3);
                Thread.Sleep(flashInterval);
                Host.Refresh();
            }
        }

        // Called by the host when its client area changes size.
        internal void SetSize(int w, int h)
        {
            if (w <= 0 || h <= 0)
                return;
            width = w;
            height = h;
            resizing = true;
            map.Display.Transformation.SetDeviceSize(w, h);
            resizing = false;
        }

        internal void Invalidate() => Host?.Invalidate();

        private void MapExtentChanged()
        {
            OnExtentUpdated?.Invoke(map.Display.Transformation, resizing, map.Extent);
            Invalidate();
        }

        private void MapSelectionChanged() => OnSelectionChanged?.Invoke();
    }
}
