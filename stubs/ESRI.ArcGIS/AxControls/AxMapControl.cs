// Stand-in for ArcGIS Engine (the ESRI.ArcGIS.AxControls assembly, namespace ESRI.ArcGIS.Controls),
// written for this project: the map control as a plain WinForms control (no ActiveX), handing
// the map work to a MapControlClass (its Object, the hook) and raising the engine's events.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public class AxMapControl : Control, ISupportInitialize
    {
        private readonly MapControlClass control = new MapControlClass();

        public new event IMapControlEvents2_Ax_OnMouseDownEventHandler OnMouseDown;
        public new event IMapControlEvents2_Ax_OnMouseMoveEventHandler OnMouseMove;
        public new event IMapControlEvents2_Ax_OnMouseUpEventHandler OnMouseUp;
        public event IMapControlEvents2_Ax_OnExtentUpdatedEventHandler OnExtentUpdated;
        public event EventHandler OnSelectionChanged;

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

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
