// Stand-in for DevExpress XtraGrid's GridView (WinForms), written for this project: only what its
// code calls. Row handles are the DataGridView's row indexes (the shown order); selection,
// focus, hit tests, the auto-filter row and the column menu hand on to the DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    public class RowClickEventArgs : MouseEventArgs
    {
        internal RowClickEventArgs(MouseButtons button, int clicks, int x, int y, int rowHandle)
            : base(button, clicks, x, y, 0)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }
    }

    public enum GridMenuType
    {
        /// <summary>
        /// Only the column header menu is raised here, so Column is the only kind; DevExpress also
        /// raises PopupMenuShowing for other menus, such as those of rows and the group panel.
        /// </summary>
        Column
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        internal PopupMenuShowingEventArgs(GridMenuType menuType, DXSubMenuItem menu)
        {
            MenuType = menuType;
            Menu = menu;
        }

        public GridMenuType MenuType { get; }

        public DXSubMenuItem Menu { get; }
    }

    public class GridOptionsBehavior
    {
        public DefaultBoolean AlignGroupSummaryInGroupRow { get; set; }
        public DefaultBoolean AllowFixedGroups { get; set; }
        public DefaultBoolean AllowGroupExpandAnimation { get; set; }
        public DefaultBoolean AllowPartialGroups { get; set; }
        public bool Editable { get; set; } = true;
        public bool KeepGroupExpandedOnSorting { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public DefaultBoolean AllowMergedGrouping { get; set; }
    }

    public class GridOptionsFilter
    {
        public DefaultBoolean AllowAutoFilterConditionChange { get; set; }
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public DefaultBoolean ShowCheckBoxSelectorInGroupRow { get; set; }
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
        /// <summary>
        /// GridView itself reads only Editable, MultiSelect, ColumnAutoWidth and ShowAutoFilterRow
        /// (in ApplyOptions). This and the other options are kept but change nothing here, so no
        /// group panel appears while ShowGroupPanel is true, unlike DevExpress, which shows it
        /// then.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
    }

    /// <summary>
    /// SelectionChanged is raised once per click or key of the user and once per call of a
    /// selection method (or per BeginSelection/EndSelection). A change the data binding makes
    /// (rows loaded, sorted, filtered or reloaded) is undone: the view keeps the rows it had
    /// selected, so binding a table selects nothing.
    /// </summary>
    public class GridView : BaseView
    {
        private ViewGrid grid;
        private Panel filterRow;
        private DataController dataController;
        private ContextMenuStrip columnMenu;
        private HashSet<object> selected = new HashSet<object>();
        private int api, quiet, batch, topRow = -1;
        private bool pending, listChanging;

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public event RowClickEventHandler RowClick;
        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event EventHandler TopRowChanged;

        public int RowCount => grid?.RowCount ?? 0;

        /// <summary>
        /// The focused row; moving it leaves the selection as it is. Without rows it is
        /// int.MinValue, the grid's invalid row handle.
        /// </summary>
        public int FocusedRowHandle
        {
            get { return grid?.CurrentCell?.RowIndex ?? int.MinValue; }
            set
            {
                DataGridViewColumn column = grid?.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).FirstOrDefault();
                if (!Valid(value) || column == null)
                    return;
                quiet++;
                try { grid.CurrentCell = grid[column.Index, value]; }
                finally { quiet--; }
                // Restore puts back the selection the move of the current cell may have changed,
                // so the selection stays apart from the focus even with MultiSelect off, unlike
                // DevExpress, where in single selection the focused row is the selected row.
                Restore(0, grid.RowCount);
            }
        }

        public IReadOnlyList<GridColumn> Columns => grid == null ? new GridColumn[0] : grid.Columns.Cast<DataGridViewColumn>().Select(ColumnOf).ToArray();

        public DataController DataController => dataController ?? (dataController = new CurrencyDataController(() => Rows));

        /// <summary>
        /// The filter of the auto-filter row, empty while none is set.
        /// </summary>
        public string FilterPanelText => (Rows as IBindingListView)?.Filter ?? "";

        /// <summary>
        /// The data source's rows in the grid's order.
        /// </summary>
        private IList Rows => grid?.DataSource == null || grid.BindingContext == null ? null : ((CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember]).List;

        public object GetRow(int rowHandle) => Valid(rowHandle) ? Rows[rowHandle] : null;

        /// <summary>
        /// A row of a DataTable maps to its index in the table, whatever the sort or filter.
        /// </summary>
        public int ViewRowHandleToDataSourceIndex(int rowHandle)
        {
            object row = GetRow(rowHandle);
            if (row is DataRowView view)
                return view.Row.Table.Rows.IndexOf(view.Row);
            return row == null ? -1 : rowHandle;
        }

        /// <summary>
        /// The row handle of the DataTable's row at that index, or -1 when it is not shown.
        /// </summary>
        public int GetRowHandle(int dataSourceIndex)
        {
            for (int rowHandle = 0; rowHandle < RowCount; rowHandle++)
                if (ViewRowHandleToDataSourceIndex(rowHandle) == dataSourceIndex)
                    return rowHandle;
            return -1;
        }

        public GridHitInfo CalcHitInfo(int x, int y) => new GridHitInfo { InRowCell = grid.HitTest(x, y).Type == DataGridViewHitTestType.Cell };

        public RowVisibleState IsRowVisible(int rowHandle)
        {
            int first = grid?.FirstDisplayedScrollingRowIndex ?? -1;
            // DisplayedRowCount(true) also counts a partly shown last row, so such a row comes out
            // Visible; DevExpress reports RowVisibleState.Partially for it.
            bool shown = Valid(rowHandle) && first >= 0 && rowHandle >= first && rowHandle < first + grid.DisplayedRowCount(true);
            return shown ? RowVisibleState.Visible : RowVisibleState.Hidden;
        }

        public int[] GetSelectedRows() => grid == null ? new int[0] : grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();

        public bool IsRowSelected(int rowHandle) => Valid(rowHandle) && (grid.Rows.GetRowState(rowHandle) & DataGridViewElementStates.Selected) != 0;

        public void SelectRow(int rowHandle)
        {
            if (Valid(rowHandle))
                Select(() => grid.Rows[rowHandle].Selected = true);
        }

        public void UnselectRow(int rowHandle)
        {
            if (Valid(rowHandle))
                Select(() => grid.Rows[rowHandle].Selected = false);
        }

        public void SelectRows(int startRowHandle, int endRowHandle)
        {
            Select(() =>
            {
                for (int i = Math.Max(0, startRowHandle); i <= endRowHandle && i < RowCount; i++)
                    grid.Rows[i].Selected = true;
            });
        }

        public void SelectAll()
        {
            if (grid != null)
                Select(grid.SelectAll);
        }

        public void BeginSelection() => batch++;

        public void EndSelection()
        {
            batch = Math.Max(0, batch - 1);
            if (batch > 0 || !pending)
                return;
            pending = false;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }

        public void RefreshRow(int rowHandle)
        {
            if (Valid(rowHandle))
                grid.InvalidateRow(rowHandle);
        }

        public void MoveFirst() => FocusedRowHandle = 0;

        public void MoveLast() => FocusedRowHandle = RowCount - 1;

        public override void EndInit() => ApplyOptions();

        internal override void Attach(GridControl control)
        {
            grid = control.Grid;
            filterRow = control.FilterRow;
            grid.SelectionChanged += GridSelectionChanged;
            grid.InputStarting += (s, e) => BeginSelection();
            grid.InputDone += (s, e) => EndSelection();
            control.ListChanging += (s, e) =>
            {
                listChanging = true;
                if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.ItemDeleted)
                    grid.ClearSelection();
            };
            control.ListChangeDone += (s, e) =>
            {
                listChanging = false;
                if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemChanged)
                    Restore(e.NewIndex, e.NewIndex + 1);
                else
                    Restore(0, grid.RowCount);
            };
            grid.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
            grid.DoubleClick += (s, e) => DoubleClick?.Invoke(this, e);
            grid.CellMouseClick += (s, e) =>
            {
                if (e.RowIndex < 0)
                    return;
                Rectangle cell = grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                RowClick?.Invoke(this, new RowClickEventArgs(e.Button, e.Clicks, cell.X + e.X, cell.Y + e.Y, e.RowIndex));
            };
            grid.Scroll += (s, e) =>
            {
                PlaceFilterBoxes();
                if (grid.FirstDisplayedScrollingRowIndex == topRow)
                    return;
                topRow = grid.FirstDisplayedScrollingRowIndex;
                TopRowChanged?.Invoke(this, EventArgs.Empty);
            };
            grid.ColumnWidthChanged += (s, e) => PlaceFilterBoxes();
            grid.DataBindingComplete += (s, e) => BuildFilterRow();
            grid.ColumnHeaderMouseClick += ShowColumnMenu;
            ApplyOptions();
        }

        private bool Valid(int rowHandle) => grid != null && rowHandle >= 0 && rowHandle < grid.RowCount;

        private static object Key(object row) => row is DataRowView view ? view.Row : row;

        private static GridColumn ColumnOf(DataGridViewColumn column) => column.Tag as GridColumn ?? (GridColumn)(column.Tag = new GridColumn());

        private void ApplyOptions()
        {
            if (grid == null)
                return;
            grid.ReadOnly = !OptionsBehavior.Editable;
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            filterRow.Visible = OptionsView.ShowAutoFilterRow;
        }

        private void Select(Action change)
        {
            BeginSelection();
            api++;
            try { change(); }
            finally
            {
                api--;
                EndSelection();
            }
        }

        private void GridSelectionChanged(object sender, EventArgs e)
        {
            if (quiet > 0 || listChanging)
                return;
            if (api == 0 && grid.User == 0)
            {
                Restore(0, 0);
                return;
            }
            selected = new HashSet<object>(grid.SelectedRows.Cast<DataGridViewRow>().Select(r => Key(r.DataBoundItem)));
            if (batch > 0)
                pending = true;
            else
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }

        /// <summary>
        /// Brings back the rows the user and the selection methods selected last: unselects the
        /// others, and selects again those among the rows from first to end (exclusive).
        /// </summary>
        private void Restore(int first, int end)
        {
            quiet++;
            try
            {
                foreach (DataGridViewRow row in grid.SelectedRows.Cast<DataGridViewRow>().ToList())
                    if (!selected.Contains(Key(row.DataBoundItem)))
                        row.Selected = false;
                IList rows = Rows;
                if (selected.Count == 0 || rows == null)
                    return;
                for (int i = Math.Max(0, first); i < end && i < grid.RowCount && i < rows.Count; i++)
                    if (selected.Contains(Key(rows[i])))
                        grid.Rows[i].Selected = true;
            }
            finally { quiet--; }
        }

        /// <summary>
        /// One text box above each column; typing filters the rows whose text begins with (or,
        /// for AutoFilterCondition.Contains, contains) what was typed.
        /// </summary>
        private void BuildFilterRow()
        {
            ApplyOptions();
            List<DataGridViewColumn> columns = grid.Columns.Cast<DataGridViewColumn>().ToList();
            if (filterRow.Controls.Cast<Control>().Select(c => c.Tag).SequenceEqual(columns))
                return;
            foreach (Control old in filterRow.Controls.Cast<Control>().ToList())
                old.Dispose();
            foreach (DataGridViewColumn column in columns)
            {
                var box = new TextBox { Tag = column };
                box.TextChanged += (s, e) => ApplyFilter();
                // Leaving the box ends the cell's edit: its in-place editor leaves the grid control.
                box.Leave += (s, e) => GridControl.EditorClosed(box);
                filterRow.Controls.Add(box);
                filterRow.Height = box.PreferredHeight;
            }
            PlaceFilterBoxes();
        }

        private void PlaceFilterBoxes()
        {
            foreach (Control box in filterRow.Controls)
            {
                Rectangle cell = grid.GetColumnDisplayRectangle(((DataGridViewColumn)box.Tag).Index, false);
                box.Visible = cell.Width > 0;
                box.SetBounds(cell.X, 0, cell.Width, filterRow.Height);
            }
        }

        private void ApplyFilter()
        {
            if (!(Rows is IBindingListView rows) || !rows.SupportsFiltering)
                return;
            rows.Filter = string.Join(" AND ", filterRow.Controls.Cast<Control>().Where(b => b.Text != "").Select(b =>
            {
                var column = (DataGridViewColumn)b.Tag;
                string start = ColumnOf(column).OptionsFilter.AutoFilterCondition == AutoFilterCondition.Contains ? "*" : "";
                string text = Regex.Replace(b.Text, @"[\[\]*%]", "[$0]").Replace("'", "''");
                return string.Format("Convert([{0}], 'System.String') LIKE '{1}{2}*'", column.DataPropertyName.Replace("\\", "\\\\").Replace("]", "\\]"), start, text);
            }));
        }

        /// <summary>
        /// A right click on a column header shows the column menu (sorting), after
        /// PopupMenuShowing has had the chance to change it.
        /// </summary>
        private void ShowColumnMenu(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.ColumnIndex < 0)
                return;
            DataGridViewColumn column = grid.Columns[e.ColumnIndex];
            // The menu gets only the two sort items, and none at all for a column that cannot be
            // sorted; DevExpress's column menu also offers grouping, the column chooser and best
            // fit.
            var menu = new DXSubMenuItem(null);
            if (column.SortMode != DataGridViewColumnSortMode.NotSortable)
            {
                menu.Items.Add(new DXMenuItem("升序排序", (s, a) => grid.Sort(column, ListSortDirection.Ascending)));
                menu.Items.Add(new DXMenuItem("降序排序", (s, a) => grid.Sort(column, ListSortDirection.Descending)));
            }
            PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(GridMenuType.Column, menu));
            columnMenu?.Dispose();
            columnMenu = new ContextMenuStrip();
            foreach (DXMenuItem item in menu.Items)
                columnMenu.Items.Add(item.Caption, null, (s, a) => item.OnClick());
            if (columnMenu.Items.Count > 0)
                columnMenu.Show(grid, grid.PointToClient(Cursor.Position));
        }
    }
}
