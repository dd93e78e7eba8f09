// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the one small
// window the built-in commands show: a list of names and values, either for reading (not modal)
// or for editing the values (modal, OK / Cancel).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Controls
{
    internal static class ValueDialog
    {
        // The edited values in row order, or null when cancelled or only shown.
        internal static string[] Show(string title, IList<KeyValuePair<string, string>> rows, bool editable)
        {
            Form form = new Form { Text = title, Width = 460, Height = 420, StartPosition = FormStartPosition.CenterParent };
            DataGridView grid = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            grid.Columns.Add("name", "");
            grid.Columns.Add("value", "");
            grid.Columns[0].ReadOnly = true;
            grid.Columns[1].ReadOnly = !editable;
            foreach (KeyValuePair<string, string> row in rows)
                grid.Rows.Add(row.Key, row.Value);
            form.Controls.Add(grid);
            if (!editable)
            {
                form.Show();
                return null;
            }
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            using (form)
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
                grid.EndEdit();
                return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value?.ToString()).ToArray();
            }
        }
    }
}
