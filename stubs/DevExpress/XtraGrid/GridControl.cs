// Stand-in for DevExpress XtraGrid (WinForms), written for this project: only what its code
// calls. The grid control hosts a DataGridView (and the text boxes of the auto-filter row above
// it); its main view drives them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        internal readonly ViewGrid Grid = new ViewGrid { Dock = DockStyle.Fill };
        internal readonly Panel FilterRow = new Panel { Dock = DockStyle.Top, Visible = false };
        private readonly BindingSource binding = new BindingSource();
        private IBindingList list;
        private bool resetPosted;
        private BaseView mainView;

        /// <summary>
        /// The grid has its own binding context, so its currency manager listens to the binding
        /// source before this control's own handler does.
        /// </summary>
        public GridControl()
        {
            Grid.BindingContext = new BindingContext();
            Grid.DataSource = binding;
            binding.ListChanged += (s, e) => ListChangeDone?.Invoke(this, e);
            Controls.Add(Grid);
            Controls.Add(FilterRow);
        }

        /// <summary>
        /// Raised for each change of the bound list before the grid takes it, and again after.
        /// </summary>
        internal event ListChangedEventHandler ListChanging, ListChangeDone;

        public GridLevelNode LevelTree { get; } = new GridLevelNode();

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null)
                    value.GridControl = this;
            }
        }

        public object DataSource
        {
            get { return binding.DataSource; }
            set
            {
                if (value == binding.DataSource)
                    return;
                if (list != null)
                    list.ListChanged -= ListChangedBefore;
                list = value == null ? null : ListBindingHelper.GetList(value) as IBindingList;
                if (list != null)
                    list.ListChanged += ListChangedBefore;
                var reset = new ListChangedEventArgs(ListChangedType.Reset, -1);
                ListChanging?.Invoke(this, reset);
                binding.RaiseListChangedEvents = false;
                binding.DataSource = value;
                binding.RaiseListChangedEvents = true;
                // Binding the grid again makes it build its columns for the new source.
                Grid.DataSource = null;
                Grid.DataSource = binding;
                ListChangeDone?.Invoke(this, reset);
            }
        }

        /// <summary>
        /// Reads the data source again; the view keeps its selected rows.
        /// </summary>
        public void RefreshDataSource()
        {
            ListChanging?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
            binding.ResetBindings(false);
        }

        /// <summary>
        /// A change made on another thread is kept from the grid (the binding source stops
        /// passing changes on, also those made meanwhile on the grid's thread), and the grid
        /// reads the list again on its own thread.
        /// </summary>
        private void ListChangedBefore(object sender, ListChangedEventArgs e)
        {
            if (Grid.InvokeRequired)
            {
                binding.RaiseListChangedEvents = false;
                if (!resetPosted)
                {
                    resetPosted = true;
                    Grid.BeginInvoke((Action)(() =>
                    {
                        resetPosted = false;
                        binding.RaiseListChangedEvents = true;
                        RefreshDataSource();
                    }));
                }
            }
            else if (binding.RaiseListChangedEvents)
            {
                ListChanging?.Invoke(this, e);
            }
        }

        internal void EditorClosed(Control editor) => OnControlRemoved(new ControlEventArgs(editor));

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class GridLevelNode
    {
        public string RelationName { get; set; }

        public List<GridLevelNode> Nodes { get; } = new List<GridLevelNode>();
    }

    /// <summary>
    /// The grid, with a count of the mouse and key presses it is handling (and events around
    /// them), so that the view can tell the user's selection changes from those the data binding
    /// makes.
    /// </summary>
    internal class ViewGrid : DataGridView
    {
        internal int User;
        internal event EventHandler InputStarting, InputDone;

        public ViewGrid()
        {
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Input(() => base.OnMouseDown(e));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Input(() => base.OnKeyDown(e));
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool done = false;
            Input(() => done = base.ProcessDialogKey(keyData));
            return done;
        }

        private void Input(Action action)
        {
            User++;
            InputStarting?.Invoke(this, EventArgs.Empty);
            try { action(); }
            finally
            {
                User--;
                InputDone?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility
    {
        Auto
    }

    public enum RowVisibleState
    {
        Hidden,
        Visible
    }

    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get { return gridControl; }
            set
            {
                if (gridControl == value)
                    return;
                gridControl = value;
                if (value != null)
                    Attach(value);
            }
        }

        internal virtual void Attach(GridControl control)
        {
        }

        public virtual void BeginInit()
        {
        }

        public virtual void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Card
{
    public class CardView : BaseView
    {
        public int FocusedCardTopFieldIndex { get; set; }

        public ScrollVisibility VertScrollVisibility { get; set; }
    }
}

namespace DevExpress.XtraGrid.Localization
{
    public class GridLocalizer
    {
        public static GridLocalizer Active { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public bool InRowCell { get; internal set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum AutoFilterCondition
    {
        Default,
        Contains
    }

    public enum FilterPopupMode
    {
        Default,
        CheckedList
    }

    public class OptionsColumnFilter
    {
        public AutoFilterCondition AutoFilterCondition { get; set; }

        public FilterPopupMode FilterPopupMode { get; set; }
    }

    public class GridColumn
    {
        internal GridColumn()
        {
        }

        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
    }
}
