/*
 * Shows a dialog where the user picks a symbol style from a two-level tree and edits it in the
 * panel beside it. A top-level node only groups styles. When a child node is selected, a
 * UserControl whose class name matches the node's Name is created once, cached in the node's Tag
 * and shown in panelContent, with its preview image shown in pictureBox. The Renderer setter
 * selects the node that matches the renderer and hands the renderer to that control, and the
 * getter reads the renderer back from the control. Fields and SpatialDataSource must be set before
 * the unique-value node is first shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elrozo.Mobile.Shape2KOTool.KoDataBase;
using Elrozo.Mobile.Shape2KOTool.Properties;
using Elrozo.Mobile.Shape2KOTool.XSDClass;

namespace Elrozo.Mobile.Shape2KOTool.SymbolSetting
{
    public class frmSymbolConfig : Form
    {
        private TreeView treeView1;
        /// <summary>
        /// Shows the SimpleImage preview of the selected control when that control implements
        /// ISymbolConfig.
        /// </summary>
        private PictureBox pictureBox;
        private GroupBox groupBox1;
        private Panel panel1;
        private Button btnOk;
        private Button btnCancel;
        private Panel panelContent;
        /// <summary>
        /// This designer-created instance is removed by the first SelectNode call, because the tree
        /// always shows its own cached instance instead.
        /// </summary>
        private UCUniqueValueSymbolConfig ucUniqueValueSymbolConfig;

        private IContainer components = null;


        /// <summary>
        /// Handed to the unique-value control through SetFieldList, once, when that control is
        /// created.
        /// </summary>
        public List<ShapeFieldInfo> Fields { get; set; }


        public ISpatialDataSource SpatialDataSource { get; set; }
        public frmSymbolConfig()
        {
            InitializeComponent();
        }

        private void frmSymbolConfig_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Top-level nodes are only group headings; selecting one is cancelled and redirected to
        /// its first child, so only level 1 nodes ever become selected.
        /// </summary>
        private void treeView1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node != null && e.Node.Level==0)
            {
                e.Cancel=true;
                if(e.Node.Nodes.Count>0)
                {
                    treeView1.SelectedNode = e.Node.Nodes[0];
                }
            }                
            
        }

        /// <summary>
        /// AfterSelect also fires when code sets SelectedNode, so the Renderer setter reaches
        /// SelectNode this way too.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SelectNode(e.Node);
        }

        void SelectNode(TreeNode node)
        {
            if (node.Level == 1)
            {
                if (node.Tag == null)
                {
                    // The node Name must equal a UserControl class name in the SymbolSetting
                    // namespace; an unknown name leaves the panel unchanged.
                    var datatype = Type.GetType("Elrozo.Mobile.Shape2KOTool.SymbolSetting." + node.Name, false);
                    if (datatype == null)
                    {
                        return;
                    }
                    var instance = Activator.CreateInstance(datatype) as UserControl;
                    if (instance == null)
                    {
                        return;
                    }
                    instance.Dock = DockStyle.Fill;
                    // The created control is cached in Tag, so each style keeps its settings when
                    // the user switches between nodes.
                    node.Tag = instance;

                    if(instance is UCUniqueValueSymbolConfig)
                    {
                        UCUniqueValueSymbolConfig ucUniqueValue = instance as UCUniqueValueSymbolConfig;
                        // Fields and SpatialDataSource must be set before the node is first
                        // selected, since they are passed only when the control is created.
                        ucUniqueValue.SetFieldList(Fields);
                        ucUniqueValue.SpatialDataSource = this.SpatialDataSource;
                    }


                }
                // Clear only detaches the control and the Tag still holds it, so running
                // SelectNode twice for one node simply adds the same control back.
                panelContent.Controls.Clear();
                if (node.Tag is ISymbolConfig)
                {
                    // A control without ISymbolConfig leaves the previous preview image in place.
                    pictureBox.Image=(node.Tag as ISymbolConfig).SimpleImage;
                }

                panelContent.Controls.Add(node.Tag as Control);



            }
        }

        public Renderer Renderer
        {
            set
            {
                if (value != null)
                {
                    if (value is SimpleRenderer)
                    {
                        // These indices match the tree built in InitializeComponent:
                        // Nodes[0].Nodes[0] is the single-style node and Nodes[1].Nodes[0] is the
                        // unique-value node.
                        treeView1.SelectedNode = treeView1.Nodes[0].Nodes[0];

                    }
                    else if (value is UniqueValueRenderer)
                    {
                        treeView1.SelectedNode = treeView1.Nodes[1].Nodes[0];

                    }

                    // This is reached with no selection only when the renderer is another type and
                    // no node was selected before, so no control exists to receive it.
                    if (treeView1.SelectedNode == null)
                    {
                        return;
                    }
                    // SelectNode is called directly so that Tag holds the control before Render is
                    // assigned, instead of relying on AfterSelect having run.
                    this.SelectNode(treeView1.SelectedNode);
                    IRender rend = treeView1.SelectedNode.Tag as IRender;
                    // This assumes the control created for the node implements IRender; a renderer
                    // that is neither simple nor unique-value keeps the previous selection.
                    rend.Render = value;
                }
                else
                {
                    // A null renderer falls back to the single style node.
                    treeView1.SelectedNode = treeView1.Nodes[0].Nodes[0];
                }
            }
            get
            {
                // Returns null when no control is loaded for the selected node or it does not
                // implement IRender.
                IRender rend=treeView1.SelectedNode.Tag as IRender;
                return rend == null ? null : rend.Render;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // When the form is shown with ShowDialog, setting DialogResult already ends the
            // dialog, and Close also ends it when the form is shown modelessly.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each child node's Name is the class name that SelectNode loads by reflection. Renaming a
        /// node or one of those control classes therefore leaves that style blank. The parent node
        /// names are never read.
        /// </summary>
        private void InitializeComponent()
        {
            TreeNode treeNodeSingle = new TreeNode("单一样式");
            TreeNode treeNodeUniform = new TreeNode("统一样式", new TreeNode[] { treeNodeSingle });
            TreeNode treeNodeUniqueValue = new TreeNode("唯一值分类");
            TreeNode treeNodeClassified = new TreeNode("分类样式", new TreeNode[] { treeNodeUniqueValue });
            this.groupBox1 = new GroupBox();
            this.treeView1 = new TreeView();
            this.pictureBox = new PictureBox();
            this.panel1 = new Panel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.panelContent = new Panel();
            this.ucUniqueValueSymbolConfig = new UCUniqueValueSymbolConfig();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.treeView1);
            this.groupBox1.Controls.Add(this.pictureBox);
            this.groupBox1.Dock = DockStyle.Left;
            this.groupBox1.Location = new Point(5, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(5);
            this.groupBox1.Size = new Size(139, 384);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "样式选择";
            // 
            // treeView1
            // 
            this.treeView1.BackColor = Color.White;
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.FullRowSelect = true;
            this.treeView1.Location = new Point(5, 19);
            this.treeView1.Name = "treeView1";
            treeNodeSingle.Name = "UCSingleSymbolConfig";
            treeNodeSingle.Text = "单一样式";
            treeNodeUniform.Name = "节点0";
            treeNodeUniform.Text = "统一样式";
            treeNodeUniqueValue.Name = "UCUniqueValueSymbolConfig";
            treeNodeUniqueValue.Text = "唯一值分类";
            treeNodeClassified.Name = "节点1";
            treeNodeClassified.Text = "分类样式";
            this.treeView1.Nodes.AddRange(new TreeNode[] { treeNodeUniform, treeNodeClassified });
            this.treeView1.Size = new Size(129, 266);
            this.treeView1.TabIndex = 0;
            this.treeView1.BeforeSelect += new TreeViewCancelEventHandler(this.treeView1_BeforeSelect);
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // pictureBox
            // 
            this.pictureBox.BackgroundImageLayout = ImageLayout.Center;
            this.pictureBox.Dock = DockStyle.Bottom;
            this.pictureBox.Location = new Point(5, 285);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(129, 94);
            this.pictureBox.TabIndex = 1;
            this.pictureBox.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnOk);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(5, 389);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(3);
            this.panel1.Size = new Size(714, 31);
            this.panel1.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Dock = DockStyle.Right;
            this.btnOk.Location = new Point(561, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 25);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Dock = DockStyle.Right;
            this.btnCancel.Location = new Point(636, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.ucUniqueValueSymbolConfig);
            this.panelContent.Dock = DockStyle.Fill;
            this.panelContent.Location = new Point(144, 5);
            this.panelContent.Name = "panelContent";
            this.panelContent.Padding = new Padding(5, 0, 0, 0);
            this.panelContent.Size = new Size(575, 384);
            this.panelContent.TabIndex = 2;
            // 
            // ucUniqueValueSymbolConfig
            // 
            this.ucUniqueValueSymbolConfig.Dock = DockStyle.Fill;
            this.ucUniqueValueSymbolConfig.Location = new Point(5, 0);
            this.ucUniqueValueSymbolConfig.Name = "ucUniqueValueSymbolConfig";
            this.ucUniqueValueSymbolConfig.Render = null;
            this.ucUniqueValueSymbolConfig.Size = new Size(570, 384);
            this.ucUniqueValueSymbolConfig.TabIndex = 0;
            // 
            // frmSymbolConfig
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(724, 425);
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Name = "frmSymbolConfig";
            this.Padding = new Padding(5);
            this.ShowInTaskbar = false;
            this.Text = "样式设置";
            this.Load += new EventHandler(this.frmSymbolConfig_Load);
            this.groupBox1.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }


    }
}
