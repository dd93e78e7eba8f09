// Stand-in for DevExpress XtraBars (WinForms), written for this project: only what its code
// calls. Each link of an item on a bar is a ToolStrip item; a click raises ItemClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public class BarShortcut
    {
        public BarShortcut(Keys key)
        {
            Key = key;
        }

        public BarShortcut(Keys modifier, Keys key)
        {
            Key = modifier | key;
        }

        public BarShortcut(Shortcut shortcut)
        {
            Key = (Keys)shortcut;
        }

        public Keys Key { get; }
    }

    public class BarItemImageOptions
    {
        private readonly BarItem item;
        private Image image;

        internal BarItemImageOptions(BarItem item)
        {
            this.item = item;
        }

        public Image Image
        {
            get { return image; }
            set { image = value; item.Refresh(); }
        }

        /// <summary>
        /// LargeImage is only stored and is never shown in this stub. AllowGlyphSkinning is ignored
        /// as well, while DevExpress tints the glyph with the skin's colors when it is True.
        /// </summary>
        public Image LargeImage { get; set; }

        public DefaultBoolean AllowGlyphSkinning { get; set; }
    }

    /// <summary>
    /// Here each link is a WinForms ToolStrip item that copies the item's state, whereas XtraBars
    /// paints its bar items itself.
    /// </summary>
    public abstract class BarItem : Component
    {
        private string caption;
        private bool enabled = true;
        private BarShortcut shortcut;
        internal readonly List<ToolStripItem> Links = new List<ToolStripItem>();

        protected BarItem()
        {
            ImageOptions = new BarItemImageOptions(this);
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; Refresh(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Refresh(); }
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public object Tag { get; set; }

        public BarItemImageOptions ImageOptions { get; }

        public Image Glyph
        {
            get { return ImageOptions.Image; }
            set { ImageOptions.Image = value; }
        }

        public Image LargeGlyph
        {
            get { return ImageOptions.LargeImage; }
            set { ImageOptions.LargeImage = value; }
        }

        public BarShortcut ItemShortcut
        {
            get { return shortcut; }
            set { shortcut = value; Refresh(); }
        }

        public event ItemClickEventHandler ItemClick;

        public virtual void PerformClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }

        internal ToolStripItem CreateLink(LinkPersistInfo info, bool inMenu)
        {
            ToolStripItem link = NewLink(inMenu);
            link.Tag = info;
            Links.Add(link);
            Refresh(link);
            return link;
        }

        protected virtual ToolStripItem NewLink(bool inMenu)
        {
            ToolStripItem link = inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            link.Click += (s, e) => PerformClick();
            return link;
        }

        /// <summary>
        /// Shows the item's state on every link, on the thread that owns the link's bar (a timer
        /// of the attribute table sets Enabled from a pool thread).
        /// </summary>
        internal void Refresh()
        {
            foreach (ToolStripItem link in Links)
            {
                ToolStrip owner = link.Owner;
                if (owner != null && owner.InvokeRequired)
                    owner.BeginInvoke((Action)(() => Refresh(link)));
                else
                    Refresh(link);
            }
        }

        protected virtual void Refresh(ToolStripItem link)
        {
            link.Text = caption;
            link.Image = Glyph;
            link.DisplayStyle = Glyph != null && !(link is ToolStripMenuItem) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            link.ToolTipText = shortcut == null ? caption : caption + " (" + new KeysConverter().ConvertToString(shortcut.Key) + ")";
            link.Enabled = enabled;
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        private bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; Refresh(); }
        }

        /// <summary>
        /// A click toggles the check before ItemClick is raised.
        /// </summary>
        public override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }

        protected override void Refresh(ToolStripItem link)
        {
            base.Refresh(link);
            if (link is ToolStripButton button)
                button.Checked = isChecked;
            else if (link is ToolStripMenuItem menuItem)
                menuItem.Checked = isChecked;
        }
    }

    public class BarSubItem : BarItem
    {
        public BarSubItem()
        {
            LinksPersistInfo = new LinksInfo(info =>
            {
                foreach (ToolStripDropDownItem link in Links)
                    link.DropDownItems.Add(info.Item.CreateLink(info, true));
            });
        }

        public LinksInfo LinksPersistInfo { get; }

        protected override ToolStripItem NewLink(bool inMenu)
        {
            ToolStripDropDownItem link = inMenu ? new ToolStripMenuItem() : (ToolStripDropDownItem)new ToolStripDropDownButton();
            foreach (LinkPersistInfo info in LinksPersistInfo)
                link.DropDownItems.Add(info.Item.CreateLink(info, true));
            return link;
        }
    }

    /// <summary>
    /// An editor on a bar: each link hosts the control that Edit (the repository item) creates,
    /// and EditValue follows what the user picks or types there.
    /// </summary>
    public class BarEditItem : BarItem
    {
        private RepositoryItem edit;
        private object editValue;
        private int editWidth = 100;
        internal bool Showing;

        public RepositoryItem Edit
        {
            get { return edit; }
            set
            {
                edit = value;
                foreach (ToolStripControlHost link in Links)
                    SetEditor(link);
            }
        }

        public object EditValue
        {
            get { return editValue; }
            set { editValue = value; ShowValue(null); }
        }

        public int EditWidth
        {
            get { return editWidth; }
            set { editWidth = value; Refresh(); }
        }

        internal void EditorChanged(Control editor, object value)
        {
            editValue = value;
            ShowValue(editor);
        }

        protected override ToolStripItem NewLink(bool inMenu)
        {
            var link = new EditorHost();
            SetEditor(link);
            return link;
        }

        protected override void Refresh(ToolStripItem link)
        {
            link.ToolTipText = Caption;
            link.Enabled = Enabled;
            var info = link.Tag as LinkPersistInfo;
            Control panel = ((ToolStripControlHost)link).Control;
            int width = info != null && (info.UserDefine & BarLinkUserDefines.Width) != 0 ? info.Width : editWidth;
            link.Size = new Size(width, panel.Controls.Count > 0 ? panel.Controls[0].PreferredSize.Height : panel.Height);
        }

        private void SetEditor(ToolStripControlHost link)
        {
            Control panel = link.Control;
            while (panel.Controls.Count > 0)
                panel.Controls[0].Dispose();
            if (edit != null)
            {
                Control editor = edit.CreateEditor(this);
                editor.Dock = DockStyle.Fill;
                panel.Controls.Add(editor);
                Show(editor);
            }
            Refresh(link);
        }

        private void ShowValue(Control except)
        {
            foreach (ToolStripControlHost link in Links)
            {
                Control panel = link.Control;
                if (panel.Controls.Count > 0 && panel.Controls[0] != except)
                    Show(panel.Controls[0]);
            }
        }

        /// <summary>
        /// Holds the editor in a panel, at the size the item sets (Mono's ToolStrip lays items
        /// out by their preferred size).
        /// </summary>
        private class EditorHost : ToolStripControlHost
        {
            public EditorHost() : base(new Panel())
            {
                AutoSize = false;
            }

            public override Size GetPreferredSize(Size constrainingSize) => Size;
        }

        internal void Show(Control editor)
        {
            Showing = true;
            try
            {
                edit.ShowValue(editor, editValue);
            }
            finally
            {
                Showing = false;
            }
        }
    }
}
