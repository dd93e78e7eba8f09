// Stand-in for DevExpress XtraBars (WinForms), written for this project: only what its code
// calls. A bar is a ToolStrip that the manager puts into the dock control on the bar's side;
// the manager also runs the items' shortcuts while its form has the focus.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle
    {
        None,
        Left,
        Top,
        Right,
        Bottom
    }

    [Flags]
    public enum BarCanDockStyle
    {
        Left = 2,
        Top = 4,
        Right = 8,
        Bottom = 16
    }

    [Flags]
    public enum BarLinkUserDefines
    {
        None = 0,
        PaintStyle = 4,
        Width = 8
    }

    public enum BarItemPaintStyle
    {
        Standard
    }

    /// <summary>
    /// One link of an item on a bar or sub-menu. The designer passes the default caption,
    /// group, visibility and paint style; only a user-defined width changes the link.
    /// </summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width)
            : this(userDefine, item, caption, beginGroup, visible, mostRecentlyUsed, width, null, BarItemPaintStyle.Standard)
        {
        }

        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width, string keyTip, BarItemPaintStyle paintStyle)
        {
            Item = item;
            UserDefine = userDefine;
            Width = width;
        }

        public BarItem Item { get; }

        internal BarLinkUserDefines UserDefine { get; }

        internal int Width { get; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        private readonly Action<LinkPersistInfo> added;

        internal LinksInfo(Action<LinkPersistInfo> added)
        {
            this.added = added;
        }

        public void AddRange(LinkPersistInfo[] links)
        {
            foreach (LinkPersistInfo link in links)
                Add(link);
        }

        protected override void InsertItem(int index, LinkPersistInfo item)
        {
            base.InsertItem(index, item);
            added(item);
        }
    }

    /// <summary>
    /// These options are only stored, and the strip's grip stays hidden. In XtraBars, UseWholeRow
    /// stretches the bar across its row and DrawDragBorder draws its drag handle.
    /// </summary>
    public class OptionsBar
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool DrawBorder { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class Bar
    {
        internal readonly ToolStrip Strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
        internal BarManager Manager;
        private BarDockStyle dockStyle;
        private bool visible = true;

        public Bar()
        {
            Strip.Tag = this;
            LinksPersistInfo = new LinksInfo(info =>
            {
                Strip.Items.Add(info.Item.CreateLink(info, false));
                Manager?.LayoutBars();
            });
        }

        public string BarName { get; set; }

        public string Text
        {
            get { return Strip.Text; }
            set { Strip.Text = value; }
        }

        /// <summary>
        /// DockCol and DockRow are only stored: bars share a dock control in the order they were
        /// added, whereas XtraBars places them by row and column.
        /// </summary>
        public int DockCol { get; set; }

        public int DockRow { get; set; }

        /// <summary>
        /// CanDockStyle is only stored, since bars cannot be dragged in this stub. XtraBars uses it
        /// to limit where the user may dock the bar.
        /// </summary>
        public BarCanDockStyle CanDockStyle { get; set; }

        public BarDockStyle DockStyle
        {
            get { return dockStyle; }
            set { dockStyle = value; Manager?.LayoutBars(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Manager?.LayoutBars(); }
        }

        public OptionsBar OptionsBar { get; } = new OptionsBar();

        public LinksInfo LinksPersistInfo { get; }
    }

    public class Bars : Collection<Bar>
    {
        private readonly BarManager manager;

        internal Bars(BarManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(Bar[] bars)
        {
            foreach (Bar bar in bars)
                Add(bar);
        }

        protected override void InsertItem(int index, Bar item)
        {
            base.InsertItem(index, item);
            item.Manager = manager;
            manager.LayoutBars();
        }
    }

    public class BarItems : Collection<BarItem>
    {
        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
                Add(item);
        }
    }

    /// <summary>
    /// The strip along one side of the form that holds the bars docked there.
    /// </summary>
    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }
    }

    public class BarManager : Component, ISupportInitialize, IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100, WM_SYSKEYDOWN = 0x104;
        private int locks;

        public BarManager(IContainer container)
        {
            container.Add(this);
            Bars = new Bars(this);
            Application.AddMessageFilter(this);
        }

        public Bars Bars { get; }

        public Collection<BarDockControl> DockControls { get; } = new Collection<BarDockControl>();

        public BarItems Items { get; } = new BarItems();

        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        public Docking.DockManager DockManager { get; set; }

        public Control Form { get; set; }

        public Bar StatusBar { get; set; }

        public int MaxItemId { get; set; }

        public bool AllowCustomization { get; set; }

        public bool AllowMoveBarOnToolbar { get; set; }

        public bool AllowQuickCustomization { get; set; }

        public bool AllowShowToolbarsPopup { get; set; }

        public bool CloseButtonAffectAllTabs { get; set; }

        public void BeginUpdate() => locks++;

        public void EndUpdate()
        {
            locks--;
            LayoutBars();
        }

        void ISupportInitialize.BeginInit() => BeginUpdate();

        void ISupportInitialize.EndInit() => EndUpdate();

        /// <summary>
        /// Puts each bar's strip into the dock control on its side (in the order the bars were
        /// added) and sizes every dock control to the visible strips it holds.
        /// </summary>
        internal void LayoutBars()
        {
            if (locks > 0)
                return;
            foreach (Bar bar in Bars)
            {
                BarDockControl dock = DockControls.FirstOrDefault(d => d.Dock == DockOf(bar.DockStyle));
                if (dock == null)
                {
                    // A bar whose side has no dock control, as with DockStyle None, is taken off
                    // the form here. In XtraBars, None leaves the bar floating.
                    bar.Strip.Parent?.Controls.Remove(bar.Strip);
                }
                else if (bar.Strip.Parent != dock)
                {
                    dock.Controls.Add(bar.Strip);
                    bar.Strip.BringToFront();
                }
                bar.Strip.Visible = bar.Visible;
            }
            foreach (BarDockControl dock in DockControls)
            {
                bool vertical = dock.Dock == DockStyle.Left || dock.Dock == DockStyle.Right;
                int size = 0;
                foreach (ToolStrip strip in dock.Controls.OfType<ToolStrip>())
                {
                    strip.Dock = vertical ? DockStyle.Left : DockStyle.Top;
                    strip.LayoutStyle = vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
                    if (((Bar)strip.Tag).Visible)
                        size += vertical ? strip.PreferredSize.Width : strip.PreferredSize.Height;
                }
                if (vertical)
                    dock.Width = size;
                else
                    dock.Height = size;
            }
        }

        private static DockStyle DockOf(BarDockStyle style)
        {
            switch (style)
            {
                case BarDockStyle.Left: return DockStyle.Left;
                case BarDockStyle.Top: return DockStyle.Top;
                case BarDockStyle.Right: return DockStyle.Right;
                case BarDockStyle.Bottom: return DockStyle.Bottom;
                default: return DockStyle.None;
            }
        }

        /// <summary>
        /// A key press while the form holds the focus clicks the enabled bar item whose
        /// shortcut it is.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN || Form == null)
                return false;
            Form form = Form.FindForm();
            if (form == null || !form.ContainsFocus)
                return false;
            Keys key = ((Keys)(int)m.WParam & Keys.KeyCode) | Control.ModifierKeys;
            BarItem item = Bars.SelectMany(b => b.LinksPersistInfo).Select(l => l.Item)
                .FirstOrDefault(i => i.Enabled && i.ItemShortcut != null && i.ItemShortcut.Key == key);
            if (item == null)
                return false;
            item.PerformClick();
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraBars.Docking
{
    /// <summary>
    /// Holds the designer's settings; the host platform docks the panels.
    /// </summary>
    public class DockManager : Component, ISupportInitialize
    {
        public DockManager(IContainer container)
        {
            container.Add(this);
        }

        public Control Form { get; set; }

        public BarManager MenuManager { get; set; }

        public StringCollection TopZIndexControls { get; } = new StringCollection();

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
