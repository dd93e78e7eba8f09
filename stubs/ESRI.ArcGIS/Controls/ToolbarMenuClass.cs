// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the pop-up menu of
// commands, shown as a WinForms context menu. Its items are created on the menu's hook; choosing
// a tool makes it the hook's current tool, choosing a command clicks it.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    /// <summary>
    /// Holds commands with their begin-group flags, creates each on the hook, and builds a context
    /// menu whose items run them.
    /// </summary>
    public class ToolbarMenuClass : IToolbarMenu
    {
        private readonly List<KeyValuePair<ICommand, bool>> items = new List<KeyValuePair<ICommand, bool>>();
        private object hook;

        public void AddItem(object Item, int SubType, int index, bool beginGroup, esriCommandStyles Style)
        {
            // Unlike ArcGIS Engine, this stub accepts only commands, not UIDs or ProgIDs, and
            // ignores SubType and Style.
            ICommand command = Item as ICommand ?? throw new ArgumentException("a menu item must be a command");
            items.Insert(index < 0 || index > items.Count ? items.Count : index, new KeyValuePair<ICommand, bool>(command, beginGroup));
            if (hook != null)
                command.OnCreate(hook);
        }

        public void SetHook(object hook)
        {
            this.hook = hook;
            foreach (KeyValuePair<ICommand, bool> item in items)
                item.Key.OnCreate(hook);
        }

        public void PopupMenu(int x, int y, int hWndParent)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (KeyValuePair<ICommand, bool> item in items)
            {
                if (item.Value && menu.Items.Count > 0)
                    menu.Items.Add(new ToolStripSeparator());
                ICommand command = item.Key;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(command.Caption) { Enabled = command.Enabled, Checked = command.Checked };
                menuItem.Click += (s, e) => Run(command);
                menu.Items.Add(menuItem);
            }
            Control parent = hWndParent == 0 ? null : Control.FromHandle(new IntPtr(hWndParent));
            if (parent != null)
                menu.Show(parent, new System.Drawing.Point(x, y));
            else
                menu.Show(Cursor.Position);
        }

        private void Run(ICommand command)
        {
            if (command is ITool tool && hook is IMapControl2 control)
                control.CurrentTool = tool;
            else
                command.OnClick();
        }
    }
}
