// Stand-in for the host platform (KGIS.Framework.Utils.Helper), written for this project: the
// message boxes.
using System;
using System.Windows.Forms;

namespace KGIS.Framework.Utils.Helper
{
    public static class MessageHelper
    {
        public static void Show(string message) => throw new NotImplementedException("stage 2");
        public static void ShowTips(string message) => throw new NotImplementedException("stage 2");
        public static void ShowError(string message) => throw new NotImplementedException("stage 2");
        public static DialogResult ShowYesNoAndTips(string message) => throw new NotImplementedException("stage 2");
    }
}
