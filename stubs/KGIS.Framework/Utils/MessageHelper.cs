// Stand-in for the host platform (KGIS.Framework.Utils.Helper), written for this project: the
// message boxes (WinForms, owned by the host's main window when there is one). A test answers in
// the user's place: while Answers holds anything, no box is shown; a question takes the next
// answer, a notice takes none. Every message shown or answered is kept in Shown.
using System.Collections.Generic;
using System.Windows.Forms;

namespace KGIS.Framework.Utils.Helper
{
    public static class MessageHelper
    {
        public static Queue<DialogResult> Answers { get; } = new Queue<DialogResult>();
        public static List<string> Shown { get; } = new List<string>();

        public static void Show(string message) => Box(message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        public static void ShowTips(string message) => Box(message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        public static void ShowError(string message) => Box(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        public static DialogResult ShowYesNoAndTips(string message) => Box(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        public static DialogResult ShowYesNoCancelAndTips(string message) => Box(message, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

        private static DialogResult Box(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            lock (Shown)
                Shown.Add(message);
            lock (Answers)
            {
                if (Answers.Count > 0)
                    return buttons == MessageBoxButtons.OK ? DialogResult.OK : Answers.Dequeue();
            }
            return MessageBox.Show(Platform.Platform.Instance.Host?.MainWindow, message, "提示", buttons, icon);
        }
    }
}
