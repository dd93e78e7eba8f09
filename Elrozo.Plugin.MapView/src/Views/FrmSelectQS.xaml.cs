/*
 * Shows a dictionary of codes as a tree and lets the user pick one entry whose code has a required
 * length. The constructor stores that length and calls Init, which asks the platform dictionary
 * helper for the list and turns it into TreeNode objects through the recursive GetTree; the tree
 * control binds to those nodes. Selecting a node only updates the label, while OK hands the chosen
 * dictionary entry to the SelectedItemChanged callback. The edit button passes control to the
 * EditDic handler and then rebuilds the tree.
 */
using KGIS.Framework.Platform;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Elrozo.Plugin.MapView.Views
{
    /// <summary>
    /// 选择要素归属行政区划
    /// </summary>
    public partial class FrmSelectQS : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised with this control as its argument from the edit button; when no handler is
        /// attached the button does nothing, not even a reload.
        /// </summary>
        public event EditDicHandler EditDic;
        /// <summary>
        /// Callback that receives the chosen entry on OK; the control itself neither closes its
        /// window nor reports anything when the code length does not match.
        /// </summary>
        public System.Action<DataDicTionary> SelectedItemChanged;
        /// <summary>
        /// Exact code length an entry must have to be accepted by OK, e.g. with 6 only entries
        /// whose CODE has six characters are passed on.
        /// </summary>
        private int SelectedLength = 0;
        public FrmSelectQS(int pSelectedLength)
        {
            InitializeComponent();
            SelectedLength = pSelectedLength; 
            Init();
        }


      

        //To enable bubbling, use the PreviewMouseRightButtonDown event instead of the MouseRightButtonDown event.  
        //The client view will raise the PreviewMouseRightButtonDown event when it needs to display a context menu, 
        //which gives the TreeView an opportunity to select the node that the context menu was requested for and refocus itself.  
        //For more information about bubbling,see Routed Events Overview http://msdn2.microsoft.com/en-us/library/ms742806.aspx .  
        //You can enable bubbling using an XAML style or an EventSetter, as shown in the following example:  
        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)  
        {  
            // The click may land on an inner element such as the item's text, so the search climbs
            // from OriginalSource to the enclosing TreeViewItem; focusing it selects the
            // right-clicked node before any context menu appears.
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;  
            
            if (treeViewItem != null)  
            {  
                treeViewItem.Focus();  
                // Only set when an item was found, so right-clicks on empty tree space keep their
                // normal routing.
                e.Handled = true;  
            }  
        }  
        
        //get the parent 
        private DependencyObject VisualUpwardSearch<T>(DependencyObject source)  
        {  
            // The type test is an exact match, so a subclass of T is not accepted; the loop
            // returns null once it passes the root without a match, and returns source itself when
            // it already is a T.
            while (source != null && source.GetType() != typeof(T))  
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);  
            return source;  
        }
        /// <summary>
        /// Can be called again to reload; it replaces the whole ItemsSource, so the previous nodes
        /// are discarded. A load failure is logged and shown as a tip instead of propagating.
        /// </summary>
        public void Init()
        {
            try
            {
                // The ownership-unit dictionary, as a tree of units and their sub-units.
                tvXZQ.ItemsSource = GetTree(Platform.Instance.DicHelper.GetDic(DicTypeEnum.QSDM, true));
            }
            catch(Exception ex)
            {
                LogAPI.Debug("加载数据字典失败  时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("加载数据字典失败  时异常信息结束");
                MessageHelper.ShowTips("加载数据字典失败！");
            }
        }

        /// <summary>
        /// Builds one TreeNode per entry, depth first, recursing into SubDic; a leaf keeps Nodes
        /// null, and a null input list yields null rather than an empty list. Errors are logged and
        /// thrown again, which for Init ends in the tip.
        /// </summary>
        private List<TreeNode> GetTree(List<DataDicTionary> dicList)
        {
            try
            {

                if (dicList == null) return null;
                List<TreeNode> list = new List<TreeNode>();
                foreach (DataDicTionary dic in dicList)
                {
                    TreeNode tn = new TreeNode();
                    tn.Name = dic.NAME;
                    tn.Data = dic;
                    tn.Icon = "pack://application:,,,/TALDAVEL.PlatformPlugin;component/Resources/zrz.png";
                    // Entries with codes of at most six characters start expanded, longer ones
                    // collapsed; e.g. a 6-character code shows its children, a 9-character code
                    // hides them.
                    if(dic.CODE.Length > 6)  tn.IsExpanded = false;
                    else tn.IsExpanded = true;
                    list.Add(tn);
                    if (dic.SubDic != null && dic.SubDic.Count > 0)
                    {
                        tn.Nodes = GetTree(dic.SubDic);
                    }
                }
                return list;
            }
            catch(Exception ex)
            {
                LogAPI.Debug("选择所要划归的行政区期间 获取信息树 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("选择所要划归的行政区期间 获取信息树 时异常信息结束");
                throw ex;
            }
        }
        /// <summary>
        /// Returns the bound object, which is the TreeNode wrapper, not the DataDicTionary held in
        /// its Data.
        /// </summary>
        public object GetSelectedItem()
        {
            return tvXZQ.SelectedItem;
        }
        private void tvXZQ_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            if (tvXZQ.SelectedItem != null && tvXZQ.SelectedItem is TreeNode)
            {
                TreeNode node = tvXZQ.SelectedItem as TreeNode;
                if (node != null && node.Data is DataDicTionary)
                {
                    // Only the label shows the choice; nothing is reported to the caller until OK.
                    labXZQCode.Content = (node.Data as DataDicTionary).DisplayName;
                }
            }
        }


        private void btnEditDic_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (EditDic != null)
            {
                EditDic(this);
                // Reloads after the handler returns so that changes made there appear in the tree.
                Init();
            }
        }

        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (tvXZQ.SelectedItem != null && tvXZQ.SelectedItem is TreeNode)
            {
                TreeNode node = tvXZQ.SelectedItem as TreeNode;
                if (node != null && node.Data is DataDicTionary)
                {
                    // Entries at other levels are ignored without a message, e.g. with
                    // SelectedLength 9 picking a 6-character code does nothing.
                    if ((node.Data as DataDicTionary).CODE.Length == SelectedLength )
                    {
                        if (SelectedItemChanged != null)
                        {
                            SelectedItemChanged((node.Data as DataDicTionary));
                        }
                    }
                }
            }
 
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // GetWindow gives null when the control is not hosted in a Window, in which case
            // nothing happens.
            Window.GetWindow(this)?.Close();
        }
    }

    /// <summary>
    /// Plain data holder for the tree; its properties raise no change notification, and GetTree
    /// fills them before the list is assigned to ItemsSource.
    /// </summary>
    public class TreeNode
    {
        private string _Text;
        private System.Windows.Controls.ContextMenu _cMenu;
        private Boolean? _Checked;
        private bool _IsExpanded;

        /// <summary>
        /// Leaves Nodes, Data and cMenu null; Checked starts as false rather than null.
        /// </summary>
        public TreeNode()
        {
            Name = string.Empty;
            Icon = string.Empty;
            Checked = false;
        }

        public string Name
        {
            get
            {
                return this._Text;
            }
            set
            {
                this._Text = value;
            }
        }
        public System.Windows.Controls.ContextMenu cMenu
        {
            get
            {
                return this._cMenu;
            }
            set
            {
                this._cMenu = value;
            }
        }
        public Boolean? Checked
        {
            get
            {
                return this._Checked;
            }
            set
            {
                this._Checked = value;
            }
        }
        public bool IsExpanded
        {
            get
            {
                return this._IsExpanded;
            }
            set
            {
                this._IsExpanded = value;
            }
        }

        public string Icon { get; set; }

        public IList<TreeNode> Nodes { get; set; }
        
        public virtual object Data { get; set; }

        public virtual bool IsOpenEdit { get; set; }
       
        public object Paixu { get; internal set; }

        public bool IsParent { get; internal set; }
    } 
}
