// Stand-in for the host platform (KGIS.Framework.Views), written for this project: the view
// contracts the plug-ins implement (dock panels, the document view, the main view) and the
// dock areas.
using System;
using System.Drawing;
using DevExpress.XtraBars.Docking;

namespace KGIS.Framework.Views
{
    [Flags]
    public enum DockStyle
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8
    }

    public interface IDockPanel
    {
        Guid ID { get; set; }
        string Title { get; set; }
        DockStyle DockAreas { get; set; }
        DockStyle DefaultArea { get; set; }
        Size FloatSize { get; set; }
        int DockWidth { get; set; }
        int DockHeight { get; set; }
        bool ShowCloseButton { get; set; }
        bool ShowAutoHideButton { get; set; }
    }

    public interface IDockPanel2 : IDockPanel
    {
        event EventHandler CloseViewHandler;
        bool IsShowInMap { get; set; }
        void ShowPanel();
        void ClosePanel();
        void ClosePanelInvoke();
    }

    public interface IDocumentView
    {
        string Header { get; set; }
        bool IsOpened { get; set; }
        bool AllowClose { get; set; }
        bool IsActive { get; set; }
    }

    public interface IDocumentView2 : IDocumentView
    {
        bool IsFloat { get; set; }
        bool AllowFloat { get; set; }
    }

    public interface IDockManage
    {
        DockManager dockManager { get; }
    }

    public interface IMainView<T>
    {
        IDocumentView DocumentView { get; set; }
        IDockPanel DefaultLeftDockPanel { get; set; }
        IDockPanel DefaultRightDockPanel { get; set; }
        IDockPanel DefaultBottomDockPanel { get; set; }
        IDockPanel DefaultFloatDockPanel { get; set; }
        object Hook { get; set; }
        void InitUI();
        void InitUI(T view);
        void RefreshMenuOrToolState();
    }
}
