// Stand-in for DevExpress XtraEditors repository items (WinForms), written for this project: only
// what its code calls. A repository item makes the WinForms control that edits a bar edit
// item's value: a TextBox, a ComboBox or a ProgressBar.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles
    {
        Standard,
        HideTextEditor
    }

    public class ComboBoxItemCollection : ObservableCollection<object>
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public abstract class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }

        /// <summary>
        /// AutoHeight is only stored in this stub. In XtraEditors it makes the editor fit its
        /// height to its font.
        /// </summary>
        public bool AutoHeight { get; set; } = true;

        public event EventHandler Leave;

        internal Control CreateEditor(BarEditItem item)
        {
            Control editor = NewEditor(item);
            editor.Leave += (s, e) => Leave?.Invoke(s, e);
            return editor;
        }

        internal abstract Control NewEditor(BarEditItem item);

        internal abstract void ShowValue(Control editor, object value);

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (RepositoryItem item in items)
                Add(item);
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        internal override Control NewEditor(BarEditItem item)
        {
            var box = new TextBox();
            box.TextChanged += (s, e) =>
            {
                if (!item.Showing)
                    item.EditorChanged(box, box.Text);
            };
            return box;
        }

        internal override void ShowValue(Control editor, object value)
        {
            editor.Text = Convert.ToString(value);
        }
    }

    /// <summary>
    /// A drop-down list of Items (the boxes follow changes to Items): picking an entry makes it
    /// the edit value, then SelectedIndexChanged is raised. An edit value that is not in Items is
    /// shown as text. HideTextEditor allows picking only.
    /// </summary>
    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();

        public TextEditStyles TextEditStyle { get; set; }

        public int DropDownRows { get; set; } = 7;

        public event EventHandler SelectedIndexChanged;

        internal override Control NewEditor(BarEditItem item)
        {
            var box = new ComboBox { MaxDropDownItems = Math.Max(1, Math.Min(100, DropDownRows)) };
            NotifyCollectionChangedEventHandler changed = (s, e) => item.Show(box);
            Items.CollectionChanged += changed;
            box.Disposed += (s, e) => Items.CollectionChanged -= changed;
            box.KeyPress += (s, e) => e.Handled = TextEditStyle == TextEditStyles.HideTextEditor;
            box.TextUpdate += (s, e) =>
            {
                if (TextEditStyle != TextEditStyles.HideTextEditor)
                    item.EditorChanged(box, box.Text);
            };
            box.SelectedIndexChanged += (s, e) =>
            {
                if (item.Showing || box.SelectedIndex < 0)
                    return;
                item.EditorChanged(box, box.SelectedItem);
                SelectedIndexChanged?.Invoke(box, e);
            };
            return box;
        }

        internal override void ShowValue(Control editor, object value)
        {
            var box = (ComboBox)editor;
            box.Items.Clear();
            box.Items.AddRange(Items.ToArray());
            int index = value == null ? -1 : box.Items.IndexOf(value);
            box.SelectedIndex = index;
            if (index < 0)
                box.Text = Convert.ToString(value);
        }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        internal override Control NewEditor(BarEditItem item) => new ProgressBar();

        /// <summary>
        /// The value is held to a fixed 0 to 100 range here, while DevExpress's progress bar item
        /// uses its own Minimum and Maximum properties.
        /// </summary>
        internal override void ShowValue(Control editor, object value)
        {
            ((ProgressBar)editor).Value = Math.Max(0, Math.Min(100, Convert.ToInt32(value ?? 0)));
        }
    }
}
