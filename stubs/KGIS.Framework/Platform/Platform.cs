// Stand-in for the host platform (KGIS.Framework.Platform), written for this project: the
// platform singleton (messages between views, dock views, status bar, dictionaries, progress,
// the key being held down).
using System;
using KGIS.Framework.Platform.Entity;
using KGIS.Framework.Utils.Interface;
using KGIS.Framework.Views;

namespace KGIS.Framework.Platform
{
    public class Platform
    {
        public delegate void NotifyMsgEvenHandle(NotifyMsgPackage msg);

        private int currentKeyDown = -1;

        public static Platform Instance { get; } = new Platform();

        public event NotifyMsgEvenHandle NotifyMsgEven2;

        public SystemTypeEnum SystemType { get; set; }
        public DicHelper DicHelper { get; set; } = new DicHelper();
        public Progress Progress { get; set; } = new Progress();
        public ViewManager ViewManager { get; set; } = new ViewManager();

        public void SendMsg(NotifyMsgPackage msg)
        {
            NotifyMsgEven2?.Invoke(msg);
        }

        public void SetCurrentKeyDown(int keyCode)
        {
            currentKeyDown = keyCode;
        }

        public int GetCurrentKeyDown()
        {
            return currentKeyDown;
        }

        public void OpenView(IDockPanel view, bool isFloat) => throw new NotImplementedException("stage 2");
        public void CloseView(IDockPanel view) => throw new NotImplementedException("stage 2");
        public void UpdateStateBar(string name, string text) => throw new NotImplementedException("stage 2");
        public void OutputMsg(string msg) => throw new NotImplementedException("stage 2");
    }
}
