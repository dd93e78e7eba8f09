/*
 * Node model for a WPF tree: a name, an icon path, an optional context menu, a tri-state check, an
 * expanded flag, child nodes and an attached data object. Data and IsOpenEdit are virtual so
 * subclasses can override them.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Controls;

namespace Elrozo.Plugin.MapView.Model
{
    public  class TreeNode
    {
        /// <summary>
        /// Checked starts as false rather than null, so a new node has a check box. Nodes is not
        /// created here and stays null until a list is assigned, so code walking the children needs
        /// a null check.
        /// </summary>
        public TreeNode()
        {
            Name = string.Empty;
            Icon = string.Empty;
            Checked = false;
        }

      
        string _Text;
        public string Name
        {
            get { return _Text; }
            set { _Text = value; }
        }
        /// <summary>
        /// 是否有弹出菜单
        /// </summary>
        ContextMenu _cMenu;
        public ContextMenu cMenu
        {
            get { return _cMenu; }
            set { _cMenu = value; }
        }
        /// <summary>
        /// 选择框if(Checked == null) 无选择框  else ：有选择框
        /// </summary>
        bool? _Checked;
        public bool? Checked
        {
            get { return _Checked; }
            set { _Checked = value; }
        }
        /// <summary>
        /// 节点的 图标
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// 节点的子节点
        /// </summary>
        public IList<TreeNode> Nodes { get; set; }

        /// <summary>
        /// A plain field with no change notification, so setting it after the tree is shown does
        /// not expand the node on screen.
        /// </summary>
        bool _IsExpanded;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set { _IsExpanded = value; }
        }
        
        /// <summary>
        /// 保存节点的数据
        /// </summary>
        public virtual object Data { get; set; }

        public virtual bool IsOpenEdit { get; set; }
   
    }
}
