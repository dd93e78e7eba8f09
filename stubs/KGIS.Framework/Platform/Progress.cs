// Stand-in for the host platform (KGIS.Framework.Platform[.Helper]), written for this project:
// the progress bars and the opaque layer over a busy control.
using System;
using System.Windows.Forms;

namespace KGIS.Framework.Platform
{
    public class Progress
    {
        public void SetWorkPath(string path) => throw new NotImplementedException("stage 2");
        public void ShowProgressBar(string text, int minimum, int maximum, string caption) => throw new NotImplementedException("stage 2");
        public void CloseProgressBar() => throw new NotImplementedException("stage 2");
    }
}

namespace KGIS.Framework.Platform.Helper
{
    public static class ProgressHelper
    {
        public static int CountProgress { get; set; }
        public static int CurrentProgress { get; set; }
        public static void ShowProcessBar(string text, bool isMarquee = false) => throw new NotImplementedException("stage 2");
        public static void CloseProcessBar() => throw new NotImplementedException("stage 2");
    }

    public static class OpaqueLayerHelper
    {
        public static void ShowOpaqueLayer(Control control, int alpha, bool showLoadingImage) => throw new NotImplementedException("stage 2");
        public static void HideOpaqueLayer() => throw new NotImplementedException("stage 2");
    }
}
