// Stand-in for the KUI WPF controls that UcClaculationMJView.xaml names, written for this
// project: plain WPF controls under the names the XAML uses; they need only compile.
namespace KUI.Button
{
    public class KImgButton : System.Windows.Controls.Button
    {
    }
}

namespace KUI
{
    public class LoadingControl : System.Windows.Controls.Control
    {
    }
}
