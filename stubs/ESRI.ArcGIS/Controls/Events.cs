// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the map control's
// and the engine editor's event arguments, handler types and event interfaces.
namespace ESRI.ArcGIS.Controls
{
    // The three mouse events' arguments are alike: button, shift, pixel and map coordinates.
    public abstract class MapControlMouseEvent
    {
        public int button;
        public int shift;
        public int x;
        public int y;
        public double mapX;
        public double mapY;

        protected MapControlMouseEvent(int button, int shift, int x, int y, double mapX, double mapY)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
            this.mapX = mapX;
            this.mapY = mapY;
        }
    }

    public class IMapControlEvents2_OnMouseDownEvent : MapControlMouseEvent
    {
        public IMapControlEvents2_OnMouseDownEvent(int button, int shift, int x, int y, double mapX, double mapY) : base(button, shift, x, y, mapX, mapY) { }
    }

    public class IMapControlEvents2_OnMouseMoveEvent : MapControlMouseEvent
    {
        public IMapControlEvents2_OnMouseMoveEvent(int button, int shift, int x, int y, double mapX, double mapY) : base(button, shift, x, y, mapX, mapY) { }
    }

    public class IMapControlEvents2_OnMouseUpEvent : MapControlMouseEvent
    {
        public IMapControlEvents2_OnMouseUpEvent(int button, int shift, int x, int y, double mapX, double mapY) : base(button, shift, x, y, mapX, mapY) { }
    }

    public class IMapControlEvents2_OnExtentUpdatedEvent
    {
        public object displayTransformation;
        public bool sizeChanged;
        public object newEnvelope;

        public IMapControlEvents2_OnExtentUpdatedEvent(object displayTransformation, bool sizeChanged, object newEnvelope)
        {
            this.displayTransformation = displayTransformation;
            this.sizeChanged = sizeChanged;
            this.newEnvelope = newEnvelope;
        }
    }

    public delegate void IMapControlEvents2_OnExtentUpdatedEventHandler(object displayTransformation, bool sizeChanged, object newEnvelope);
    public delegate void IMapControlEvents2_OnMapReplacedEventHandler(object newMap);
    public delegate void IMapControlEvents2_OnSelectionChangedEventHandler();

    // The map control object's own events (the hook), beside the Ax control's.
    public interface IMapControlEvents2_Event
    {
        /// <summary>
        /// Only these three events are declared here, while ArcGIS Engine's
        /// IMapControlEvents2_Event also carries the mouse, key and drawing events, among others.
        /// </summary>
        event IMapControlEvents2_OnExtentUpdatedEventHandler OnExtentUpdated;
        event IMapControlEvents2_OnMapReplacedEventHandler OnMapReplaced;
        event IMapControlEvents2_OnSelectionChangedEventHandler OnSelectionChanged;
    }

    public delegate void IEngineEditEvents_OnStartEditingEventHandler();
    public delegate void IEngineEditEvents_OnStopEditingEventHandler(bool saveChanges);
    public delegate void IEngineEditEvents_OnTargetLayerChangedEventHandler();
    public delegate void IEngineEditEvents_OnCurrentTaskChangedEventHandler();
    public delegate void IEngineEditEvents_OnSketchModifiedEventHandler();
    public delegate void IEngineEditEvents_OnSketchFinishedEventHandler();
    public delegate void IEngineEditEvents_OnSelectionChangedEventHandler();

    public interface IEngineEditEvents_Event
    {
        /// <summary>
        /// Only seven events are declared here, while ArcGIS Engine's IEngineEditEvents_Event has
        /// more, among them events for creating, changing and deleting features.
        /// </summary>
        event IEngineEditEvents_OnStartEditingEventHandler OnStartEditing;
        event IEngineEditEvents_OnStopEditingEventHandler OnStopEditing;
        event IEngineEditEvents_OnTargetLayerChangedEventHandler OnTargetLayerChanged;
        event IEngineEditEvents_OnCurrentTaskChangedEventHandler OnCurrentTaskChanged;
        event IEngineEditEvents_OnSketchModifiedEventHandler OnSketchModified;
        event IEngineEditEvents_OnSketchFinishedEventHandler OnSketchFinished;
        event IEngineEditEvents_OnSelectionChangedEventHandler OnSelectionChanged;
    }

    public delegate void IMapControlEvents2_Ax_OnMouseDownEventHandler(object sender, IMapControlEvents2_OnMouseDownEvent e);
    public delegate void IMapControlEvents2_Ax_OnMouseMoveEventHandler(object sender, IMapControlEvents2_OnMouseMoveEvent e);
    public delegate void IMapControlEvents2_Ax_OnMouseUpEventHandler(object sender, IMapControlEvents2_OnMouseUpEvent e);
    public delegate void IMapControlEvents2_Ax_OnExtentUpdatedEventHandler(object sender, IMapControlEvents2_OnExtentUpdatedEvent e);
}
