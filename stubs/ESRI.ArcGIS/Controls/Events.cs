// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the map control's
// event arguments and handler types.
namespace ESRI.ArcGIS.Controls
{
    public class IMapControlEvents2_OnMouseDownEvent
    {
        public int button;
        public int shift;
        public int x;
        public int y;
        public double mapX;
        public double mapY;

        public IMapControlEvents2_OnMouseDownEvent(int button, int shift, int x, int y, double mapX, double mapY)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
            this.mapX = mapX;
            this.mapY = mapY;
        }
    }

    public class IMapControlEvents2_OnMouseMoveEvent
    {
        public int button;
        public int shift;
        public int x;
        public int y;
        public double mapX;
        public double mapY;

        public IMapControlEvents2_OnMouseMoveEvent(int button, int shift, int x, int y, double mapX, double mapY)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
            this.mapX = mapX;
            this.mapY = mapY;
        }
    }

    public class IMapControlEvents2_OnMouseUpEvent
    {
        public int button;
        public int shift;
        public int x;
        public int y;
        public double mapX;
        public double mapY;

        public IMapControlEvents2_OnMouseUpEvent(int button, int shift, int x, int y, double mapX, double mapY)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
            this.mapX = mapX;
            this.mapY = mapY;
        }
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

    // The map control object's own events (the hook), beside the Ax control's.
    public interface IMapControlEvents2_Event
    {
        event IMapControlEvents2_OnExtentUpdatedEventHandler OnExtentUpdated;
    }

    public delegate void IMapControlEvents2_Ax_OnMouseDownEventHandler(object sender, IMapControlEvents2_OnMouseDownEvent e);
    public delegate void IMapControlEvents2_Ax_OnMouseMoveEventHandler(object sender, IMapControlEvents2_OnMouseMoveEvent e);
    public delegate void IMapControlEvents2_Ax_OnMouseUpEventHandler(object sender, IMapControlEvents2_OnMouseUpEvent e);
    public delegate void IMapControlEvents2_Ax_OnExtentUpdatedEventHandler(object sender, IMapControlEvents2_OnExtentUpdatedEvent e);
}
