// Stand-in for the host platform's WPF pieces (KGIS.Framework.Utils), written for this project:
// shows WPF windows over the main WinForms form.
using System;
using System.Windows;

namespace KGIS.Framework.Utils
{
    public static class ExtensionShowWindow
    {
        public static System.Windows.Forms.Form MainWinForm { get; set; }

        public static bool? ShowInMainForm(this Window window, bool isModel = false) => throw new NotImplementedException("stage 2");
    }
}
