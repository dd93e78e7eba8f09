// Stand-in for the host platform's WPF pieces (KGIS.Framework.Utils), written for this project:
// shows WPF windows over the main WinForms form (MainWinForm, which the host sets), or over the
// WPF application's main window when there is one.
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Interop;

namespace KGIS.Framework.Utils
{
    public static class ExtensionShowWindow
    {
        public static System.Windows.Forms.Form MainWinForm { get; set; }

        // Modal: the dialog's result; modeless: true once shown.
        public static bool? ShowInMainForm(this Window window, bool isModel = false)
        {
            window.ShowInTaskbar = false;
            if (Application.Current?.MainWindow != null && Application.Current.MainWindow != window)
                window.Owner = Application.Current.MainWindow;
            else if (MainWinForm != null)
            {
                new WindowInteropHelper(window).Owner = MainWinForm.Handle;
                ElementHost.EnableModelessKeyboardInterop(window);
            }
            if (isModel)
                return window.ShowDialog();
            window.Show();
            return true;
        }
    }
}
