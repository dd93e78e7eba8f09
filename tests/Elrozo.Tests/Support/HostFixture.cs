using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using Elrozo.Host;
using KGIS.Framework.Maps;
using UIShell.OSGi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elrozo.Tests.Support
{
    /// <summary>
    /// The program as users start it, once per test run: the platform's and the two plug-ins'
    /// bundles, and the main window, shown (under Xvfb) so the map control has its size.
    /// </summary>
    internal static class HostFixture
    {
        private static MainForm form;

        public static MainForm Form
        {
            get
            {
                if (form == null)
                {
                    BundleRuntime.Instance.StartBundle("KGIS.Framework");
                    IBundleContext mapView = BundleRuntime.Instance.StartBundle("Elrozo.Plugin.MapView");
                    BundleRuntime.Instance.StartBundle("Elrozo.Plugin.EngineEditor");
                    form = new MainForm(mapView, null);
                    form.Show();
                    Application.DoEvents();
                }
                return form;
            }
        }

        public static AxMapControl AxMap
        {
            get { return Form.MapControl.getAxMapControl(); }
        }

        /// <summary>
        /// Opens the project or map document as the host does on start (ending any edit session
        /// left open).
        /// </summary>
        public static void Open(string projectFile)
        {
            var editor = new EngineEditorClass();
            if (editor.EditState == esriEngineEditState.esriEngineStateEditing)
                editor.StopEditing(false);
            Form.OpenProject(projectFile);
            Application.DoEvents();
        }

        /// <summary>
        /// The pixel of the map control at map coordinates x, y.
        /// </summary>
        public static System.Drawing.Point Pixel(double x, double y)
        {
            int px = 0, py = 0;
            ((IMapControlDefault)AxMap.Object).FromMapPoint(new PointClass { X = x, Y = y }, ref px, ref py);
            return new System.Drawing.Point(px, py);
        }

        /// <summary>
        /// The host refreshes the toolbars on a timer: lets it run for up to three seconds.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            var wait = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && wait.ElapsedMilliseconds < 3000)
                Application.DoEvents();
            return condition();
        }

        public static IHookHelper Hook()
        {
            return new HookHelperClass { Hook = AxMap.Object };
        }
    }
}
