using ESRI.ArcGIS.Controls;
using System;

namespace Elrozo.Plugin.MapView.Commands
{
    public partial class ControlMapScaleListCommandClass
    {
        /// <summary>
        /// Fills the scale list and follows the map control's extent changes, so the box shows the
        /// scale after every zoom.
        /// </summary>
        public override void OnCreate(object hook)
        {
            if (m_hookHelper == null)
                m_hookHelper = new HookHelperClass();
            m_hookHelper.Hook = hook;
            CreateCombox();
            if (hook is IMapControlEvents2_Event mapEvents)
                mapEvents.OnExtentUpdated += ControlsMapScaleZoomToolCommand_OnExtentUpdated;
        }

        /// <summary>
        /// A scale typed into the box (1:n or n) is applied when the box loses focus.
        /// </summary>
        private void comboxEdit_Leave(object sender, EventArgs e)
        {
            SetMapScale((sender as System.Windows.Forms.Control)?.Text);
        }
    }
}
