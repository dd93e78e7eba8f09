// Stand-in for the host platform (KGIS.Framework.Platform[.Helper]), written for this project:
// the progress window and the opaque layer over a busy control. The progress window is shown
// over the host's main window; without a host it is state only (Text says what is running, null
// when nothing is). The callers run their loops on the UI thread, so each change lets the window
// repaint.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KGIS.Framework.Platform
{
    public class Progress
    {
        public string WorkPath { get; private set; }

        public void SetWorkPath(string path)
        {
            WorkPath = path;
        }

        // maximum <= minimum: the amount of work is unknown, the bar runs as a marquee.
        public void ShowProgressBar(string text, int minimum, int maximum, string caption)
        {
            ProgressWindow.Show(caption, text, minimum, maximum);
        }

        public void CloseProgressBar()
        {
            ProgressWindow.Close();
        }
    }

    internal static class ProgressWindow
    {
        private static Form form;
        private static Label label;
        private static ProgressBar bar;

        internal static string Text { get; private set; }

        internal static void Show(string caption, string text, int minimum, int maximum)
        {
            Text = text;
            IWin32Window owner = Platform.Instance.Host?.MainWindow;
            if (owner == null)
                return;
            if (form == null)
            {
                form = new Form { FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(360, 70) };
                label = new Label { Dock = DockStyle.Top, Height = 36, TextAlign = ContentAlignment.MiddleLeft };
                bar = new ProgressBar { Dock = DockStyle.Bottom, Height = 24 };
                form.Controls.Add(label);
                form.Controls.Add(bar);
            }
            form.Text = caption;
            label.Text = text;
            SetRange(minimum, maximum);
            if (!form.Visible)
                form.Show(owner);
            Application.DoEvents();
        }

        internal static void SetRange(int minimum, int maximum)
        {
            if (bar == null)
                return;
            bar.Style = maximum > minimum ? ProgressBarStyle.Blocks : ProgressBarStyle.Marquee;
            bar.Minimum = minimum;
            bar.Maximum = Math.Max(minimum, maximum);
        }

        internal static void SetValue(int value)
        {
            if (bar == null)
                return;
            bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value));
            Application.DoEvents();
        }

        internal static void Close()
        {
            Text = null;
            form?.Dispose();
            form = null;
            bar = null;
        }
    }
}

namespace KGIS.Framework.Platform.Helper
{
    public static class ProgressHelper
    {
        private static int countProgress;
        private static int currentProgress;

        public static int CountProgress
        {
            get => countProgress;
            set
            {
                countProgress = value;
                ProgressWindow.SetRange(0, value);
            }
        }

        public static int CurrentProgress
        {
            get => currentProgress;
            set
            {
                currentProgress = value;
                ProgressWindow.SetValue(value);
            }
        }

        public static void ShowProcessBar(string text, bool isMarquee = false)
        {
            countProgress = currentProgress = 0;
            ProgressWindow.Show("提示", text, 0, isMarquee ? 0 : 100);
        }

        public static void CloseProcessBar()
        {
            ProgressWindow.Close();
        }
    }

    // A half-transparent layer with a loading text over a control while it loads.
    public static class OpaqueLayerHelper
    {
        private static Label layer;

        public static void ShowOpaqueLayer(Control control, int alpha, bool showLoadingImage)
        {
            HideOpaqueLayer();
            layer = new Label
            {
                Dock = DockStyle.Fill,
                BackColor = Color.FromArgb(Math.Max(0, Math.Min(255, alpha)), Color.Gray),
                TextAlign = ContentAlignment.MiddleCenter,
                Text = showLoadingImage ? "正在加载……" : string.Empty
            };
            control.Controls.Add(layer);
            layer.BringToFront();
        }

        public static void HideOpaqueLayer()
        {
            if (layer == null)
                return;
            layer.Parent?.Controls.Remove(layer);
            layer.Dispose();
            layer = null;
        }
    }
}
