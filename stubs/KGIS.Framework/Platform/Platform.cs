// Stand-in for the host platform (KGIS.Framework.Platform), written for this project: the
// platform singleton (messages between views, dock views, status bar, dictionaries, progress,
// the key being held down).
//
// What the host program does to start the platform and where it joins it:
// 1. BundleRuntime.Instance.StartBundle("KGIS.Framework") first: the platform's own bundle
//    registers the command manager (ICommandManager) that UcMapControl.InitMapTools asks for.
//    Then the plug-ins' bundles.
// 2. Platform.Instance.Host = its main window, an IPlatformHost:
//    - MainWindow owns message boxes, progress windows and floating views;
//    - GetDockArea(Left/Right/Bottom) gives the control that docked WinForms views go into (a
//      TabControl gets one page per view; any other control gets the view filled in and in
//      front); null makes the view float in a form of its own;
//    - ShowView/CloseView get the views that are not WinForms controls (the WPF panels) as plain
//      objects; when the user closes one, the host calls Platform.Instance.CloseView(view);
//    - ShowStateText(key, text) shows UpdateStateBar's text (key "" is the map coordinates,
//      "OutputMsg" the platform's output line).
//    It sets ExtensionShowWindow.MainWinForm (KGIS.Framework.Utils) to the same form, so that
//    WPF windows are owned by it. Without a host, views float, progress is state only, and the
//    texts are still kept in StateBar.
// 3. Menu entries (MenuPageEntity, ...) are read from its menu file with XmlSerializer and given
//    to UcMapControl.InitMapTools; a project that opens is handed to MapsManager.Instance.
//    CurrProjectInfo.
// Under the program's folder: Configs\DataDic.txt (DicHelper, the host ships one),
// Configs\RecentOpenProjectRecord.xml (the recent projects), Configs\AreaUpdateConfig.xml (004's
// area config), Log\ (LogAPI); app settings: SystemType (KTTG when absent).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using KGIS.Framework.Platform.Entity;
using KGIS.Framework.Utils.Interface;
using KGIS.Framework.Views;
using DockStyle = KGIS.Framework.Views.DockStyle;

namespace KGIS.Framework.Platform
{
    public interface IPlatformHost
    {
        IWin32Window MainWindow { get; }
        Control GetDockArea(DockStyle area);
        void ShowView(object view, bool isFloat);
        void CloseView(object view);
        void ShowStateText(string key, string text);
    }

    public class Platform
    {
        public delegate void NotifyMsgEvenHandle(NotifyMsgPackage msg);

        private int currentKeyDown = -1;
        // Each open view and what holds it: the tab page, the dock area, the floating form, or
        // null for a view the host holds.
        private readonly Dictionary<IDockPanel, Control> holders = new Dictionary<IDockPanel, Control>();

        public Platform()
        {
            SystemTypeEnum systemType;
            SystemType = Enum.TryParse(ConfigurationManager.AppSettings["SystemType"], out systemType) ? systemType : SystemTypeEnum.KTTG;
        }

        public static Platform Instance { get; } = new Platform();

        public event NotifyMsgEvenHandle NotifyMsgEven2;

        public IPlatformHost Host { get; set; }
        public SystemTypeEnum SystemType { get; set; }
        public DicHelper DicHelper { get; set; } = new DicHelper();
        public Progress Progress { get; set; } = new Progress();
        public ViewManager ViewManager { get; set; } = new ViewManager();
        public List<IDockPanel> OpenViews { get; } = new List<IDockPanel>();
        public Dictionary<string, string> StateBar { get; } = new Dictionary<string, string>();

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

        // A view already open is brought to the front.
        public void OpenView(IDockPanel view, bool isFloat)
        {
            Control holder;
            if (holders.TryGetValue(view, out holder))
            {
                if (holder is TabPage page)
                    ((TabControl)page.Parent).SelectedTab = page;
                else if (holder is Form form)
                    form.Activate();
                else
                    (view as Control)?.BringToFront();
                return;
            }
            if (view is Control control)
            {
                Control area = isFloat ? null : Host?.GetDockArea(view.DefaultArea);
                control.Dock = System.Windows.Forms.DockStyle.Fill;
                if (area is TabControl tabs)
                {
                    holder = new TabPage(view.Title);
                    holder.Controls.Add(control);
                    tabs.TabPages.Add((TabPage)holder);
                    tabs.SelectedTab = (TabPage)holder;
                }
                else if (area != null)
                {
                    holder = area;
                    area.Controls.Add(control);
                    control.BringToFront();
                }
                else
                {
                    holder = FloatingForm(view, control);
                }
            }
            else
            {
                Host?.ShowView(view, isFloat);
            }
            holders.Add(view, holder);
            OpenViews.Add(view);
        }

        // Takes the view out of the window and tells the view's owner through CloseViewHandler.
        public void CloseView(IDockPanel view)
        {
            Close(view, true);
        }

        private void Close(IDockPanel view, bool closeForm)
        {
            Control holder;
            if (view == null || !holders.TryGetValue(view, out holder))
                return;
            holders.Remove(view);
            OpenViews.Remove(view);
            if (holder is TabPage page)
            {
                page.Parent?.Controls.Remove(page);
                page.Controls.Clear();
                page.Dispose();
            }
            else if (holder is Form form)
            {
                form.Controls.Remove((Control)view);
                if (closeForm)
                    form.Close();
            }
            else if (holder != null)
                holder.Controls.Remove((Control)view);
            else
                Host?.CloseView(view);
            (view as IDockPanel2)?.ClosePanelInvoke();
        }

        public void UpdateStateBar(string name, string text)
        {
            StateBar[name ?? string.Empty] = text;
            Host?.ShowStateText(name ?? string.Empty, text);
        }

        public void OutputMsg(string msg)
        {
            UpdateStateBar("OutputMsg", msg);
        }

        private Form FloatingForm(IDockPanel view, Control control)
        {
            Form form = new Form { Text = view.Title, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent };
            if (!view.FloatSize.IsEmpty)
                form.ClientSize = view.FloatSize;
            form.Controls.Add(control);
            // Closed by the user: the view closes as if ClosePanel had been called.
            form.FormClosed += (s, e) => Close(view, false);
            form.Show(Host?.MainWindow);
            return form;
        }
    }
}
