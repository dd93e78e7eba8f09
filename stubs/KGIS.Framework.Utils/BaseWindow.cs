// Stand-in for the host platform's WPF pieces (KGIS.Framework.Utils), written for this project:
// the window base of the plug-ins' dialogs (XAML names it in assembly KGIS.Framework.Utils).
using System.Windows;

namespace KGIS.Framework.Utils
{
    public class BaseWindow : Window
    {
        public bool? ShowInMainWindow(bool isModel) => this.ShowInMainForm(isModel);
    }
}
