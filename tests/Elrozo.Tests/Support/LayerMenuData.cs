using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.SystemUI;

namespace Elrozo.Tests.Support
{
    /// <summary>
    /// The layer tree's context menu as the user works it: select a node, then click the item of a
    /// command; and the controls of the main window.
    /// </summary>
    internal static class LayerMenu
    {
        public static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found)
                    yield return found;
                foreach (T inner in All<T>(child))
                    yield return inner;
            }
        }

        public static TreeView Tree => All<TreeView>(HostFixture.Form).Single();

        /// <summary>
        /// Selects the node of that text (null: the map's node) and clicks the menu item whose
        /// command is a T; returns that command.
        /// </summary>
        public static T Click<T>(string node) where T : class, ICommand
        {
            ToolStripMenuItem item = Item<T>(node);
            item.PerformClick();
            Application.DoEvents();
            return item.Tag as T;
        }

        /// <summary>
        /// Selects the node and gives the menu item of T, its text and state set for that node.
        /// </summary>
        public static ToolStripMenuItem Item<T>(string node) where T : class, ICommand
        {
            TreeView tree = Tree;
            TreeNode root = tree.Nodes[0];
            tree.SelectedNode = null;
            tree.SelectedNode = node == null ? root : root.Nodes.Cast<TreeNode>().Single(n => n.Text == node);
            return tree.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Tag is T);
        }
    }
}
