// Stand-in for ArcGIS Engine (the ESRI.ArcGIS.AxControls assembly, namespace ESRI.ArcGIS.Controls),
// written for this project: the map control as a plain WinForms control (no ActiveX), handing
// the map work to a MapControlClass (its Object, the hook). Its client size is the display's
// device frame; it draws the map (MapPainter), raises the engine's mouse events with the button
// codes (1 left, 2 right, 4 middle), the shift flags (1 Shift, 2 Ctrl, 4 Alt) and map coordinates,
// hands mouse, double-click and key events to the current tool in pixels, and zooms with the
// mouse wheel while AutoMouseWheel is on.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public class AxMapControl : Control, ISupportInitialize
    {
        private const double WheelZoom = 1.25;
        private readonly MapControlClass control = new MapControlClass();

        public new event IMapControlEvents2_Ax_OnMouseDownEventHandler OnMouseDown;
        public new event IMapControlEvents2_Ax_OnMouseMoveEventHandler OnMouseMove;
        public new event IMapControlEvents2_Ax_OnMouseUpEventHandler OnMouseUp;
        public event IMapControlEvents2_Ax_OnExtentUpdatedEventHandler OnExtentUpdated;
        public event EventHandler OnSelectionChanged;

        public AxMapControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            control.Host = this;
            control.OnExtentUpdated += (t, sizeChanged, envelope) => OnExtentUpdated?.Invoke(this, new IMapControlEvents2_OnExtentUpdatedEvent(t, sizeChanged, envelope));
            control.OnSelectionChanged += () => OnSelectionChanged?.Invoke(this, EventArgs.Empty);
            MouseDown += MapMouseDown;
            MouseMove += MapMouseMove;
            MouseUp += MapMouseUp;
            MouseDoubleClick += (s, e) => control.CurrentTool?.OnDblClick();
            KeyDown += (s, e) => control.CurrentTool?.OnKeyDown((int)e.KeyCode, Shift);
            KeyUp += (s, e) => control.CurrentTool?.OnKeyUp((int)e.KeyCode, Shift);
            MouseWheel += MapMouseWheel;
        }

        /// <summary>
        /// Stored but never read: the saved ActiveX state is not applied, whereas AxHost loads it
        /// into the control it creates.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public ContainerControl ContainingControl
        {
            get
            {
                Control c = Parent;
                while (c != null && !(c is ContainerControl))
                    c = c.Parent;
                return c as ContainerControl;
            }
        }

        public object Object => control;
        public IActiveView ActiveView => control.ActiveView;
        public IMap Map { get => control.Map; set => control.Map = value; }
        public ITool CurrentTool { get => control.CurrentTool; set => control.CurrentTool = value; }
        public double MapScale { get => control.MapScale; set => control.MapScale = value; }
        public string DocumentFilename { get => control.DocumentFilename; set => control.DocumentFilename = value; }
        public object CustomProperty { get => control.CustomProperty; set => control.CustomProperty = value; }
        public bool AutoKeyboardScrolling { get => control.AutoKeyboardScrolling; set => control.AutoKeyboardScrolling = value; }
        public bool AutoMouseWheel { get => control.AutoMouseWheel; set => control.AutoMouseWheel = value; }
        public bool CheckMxFile(string fileName) => control.CheckMxFile(fileName);

        /// <summary>
        /// Empty here, as is EndInit: AxHost uses this pair to hold back and then create the
        /// ActiveX control, and this control has no ActiveX control to create.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            control.SetSize(ClientSize.Width, ClientSize.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                MapPainter.Paint(e.Graphics, control.MapObject, EngineEditorClass.SketchOf(control.Map));
            }
            catch (Exception)
            {
                // A layer that cannot be drawn leaves the rest of the picture as it is.
            }
        }

        protected override bool IsInputKey(Keys keyData) => true;

        private void MapMouseDown(object sender, MouseEventArgs e)
        {
            Focus();
            IPoint p = ToMap(e);
            OnMouseDown?.Invoke(this, new IMapControlEvents2_OnMouseDownEvent(Button(e.Button), Shift, e.X, e.Y, p.X, p.Y));
            control.CurrentTool?.OnMouseDown(Button(e.Button), Shift, e.X, e.Y);
        }

        private void MapMouseMove(object sender, MouseEventArgs e)
        {
            IPoint p = ToMap(e);
            OnMouseMove?.Invoke(this, new IMapControlEvents2_OnMouseMoveEvent(Button(e.Button), Shift, e.X, e.Y, p.X, p.Y));
            control.CurrentTool?.OnMouseMove(Button(e.Button), Shift, e.X, e.Y);
        }

        private void MapMouseUp(object sender, MouseEventArgs e)
        {
            IPoint p = ToMap(e);
            OnMouseUp?.Invoke(this, new IMapControlEvents2_OnMouseUpEvent(Button(e.Button), Shift, e.X, e.Y, p.X, p.Y));
            control.CurrentTool?.OnMouseUp(Button(e.Button), Shift, e.X, e.Y);
        }

        // Zooms in (wheel forward) or out about the point under the mouse.
        private void MapMouseWheel(object sender, MouseEventArgs e)
        {
            if (!control.AutoMouseWheel || e.Delta == 0)
                return;
            IPoint p = ToMap(e);
            IEnvelope view = control.ActiveView.Extent;
            double f = e.Delta > 0 ? 1 / WheelZoom : WheelZoom;
            control.ActiveView.Extent = new EnvelopeClass
            {
                XMin = p.X - (p.X - view.XMin) * f, XMax = p.X + (view.XMax - p.X) * f,
                YMin = p.Y - (p.Y - view.YMin) * f, YMax = p.Y + (view.YMax - p.Y) * f, SpatialReference = view.SpatialReference
            };
        }

        private IPoint ToMap(MouseEventArgs e) => control.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(e.X, e.Y);

        private static int Button(MouseButtons b)
        {
            return ((b & MouseButtons.Left) != 0 ? 1 : 0) | ((b & MouseButtons.Right) != 0 ? 2 : 0) | ((b & MouseButtons.Middle) != 0 ? 4 : 0);
        }

        private static int Shift
        {
            get
            {
                Keys k = ModifierKeys;
                return ((k & Keys.Shift) != 0 ? 1 : 0) | ((k & Keys.Control) != 0 ? 2 : 0) | ((k & Keys.Alt) != 0 ? 4 : 0);
            }
        }
    }
}
