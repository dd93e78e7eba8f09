/*
 * Edits a single-symbol renderer through a label text box and a UCSymbolItem swatch. The Render
 * property turns that UI state into a SimpleRenderer and back. Clicking the swatch opens
 * frmSymbolSelector, seeded with the current symbol, and the result is applied back to the swatch
 * only when the dialog returns OK.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Elrozo.Mobile.Shape2KOTool.SymbolSetting
{
    #region

    /// <summary>
    /// 单值ISymbolConfig配置窗口
    /// </summary>
    public class UCSingleSymbolConfig : UserControl, ISymbolConfig, IRender
    {
        /// <summary>
        /// 图例预览图
        /// </summary>
        public Bitmap SimpleImage => new System.Resources.ResourceManager(GetType()).GetObject("sg") as Bitmap;

        public XSDClass.Renderer Render
        {
            get
            {
                // Each read builds a new renderer. It holds the current label text and a symbol
                // freshly built by the swatch's FSymbol getter, so later edits in the UI don't
                // change a renderer that was already returned.
                return new XSDClass.SimpleRenderer() { Label = txtLabelName.Text, Symbol = ucSymbolItem.FSymbol };
            }
            set
            {
                // Any renderer that isn't a SimpleRenderer, including null, is ignored, and the
                // controls keep their current values.
                if (value is XSDClass.SimpleRenderer)
                {
                    XSDClass.SimpleRenderer renderer = (value as XSDClass.SimpleRenderer);
                    txtLabelName.Text = renderer.Label;
                    // If Symbol isn't an FSymbol, the cast gives null and the swatch's setter
                    // ignores null, so the previous symbol stays shown.
                    ucSymbolItem.FSymbol = renderer.Symbol as XSDClass.FSymbol;
                }
            }
        }

        #endregion

        #region Constructor

        public UCSingleSymbolConfig()
        {
            InitializeComponent();
        }

        private void UCSingleSymbolConfig_Load(object sender, EventArgs e)
        {

        }

        #endregion

        #region Private Methon

        /// <summary>
        /// 图例样式
        /// </summary>
        private GroupBox groupBox3;

        /// <summary>
        /// ISymbol样式
        /// </summary>
        private UCSymbolItem ucSymbolItem;

        /// <summary>
        /// 图例名称
        /// </summary>
        private TextBox txtLabelName;

        /// <summary>
        /// 图例名称
        /// </summary>
        private Label label1;

        /// <summary>
        /// ISymbol配置
        /// </summary>
        private GroupBox groupBox2;

        #region 自动生成的代码

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtLabelName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ucSymbolItem = new UCSymbolItem();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txtLabelName);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox3.Location = new System.Drawing.Point(0, 188);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(5);
            this.groupBox3.Size = new System.Drawing.Size(355, 46);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "图例";
            // 
            // txtLabelName
            // 
            this.txtLabelName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLabelName.Location = new System.Drawing.Point(58, 19);
            this.txtLabelName.Name = "txtLabelName";
            this.txtLabelName.Size = new System.Drawing.Size(292, 21);
            this.txtLabelName.TabIndex = 1;
            this.txtLabelName.Text = "默认样式";
            this.txtLabelName.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(5, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 22);
            this.label1.TabIndex = 0;
            this.label1.Text = "图例名称";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ucSymbolItem);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(5);
            this.groupBox2.Size = new System.Drawing.Size(355, 188);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "样式";
            // 
            // ucSymbolItem
            // 
            this.ucSymbolItem.BackColor = System.Drawing.Color.Blue;
            this.ucSymbolItem.BoderWidth = ((double)(1.4D));
            this.ucSymbolItem.BorderColor = System.Drawing.Color.Blue;
            this.ucSymbolItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSymbolItem.FillColor = System.Drawing.Color.White;
            this.ucSymbolItem.FillImage = null;
            this.ucSymbolItem.Location = new System.Drawing.Point(5, 19);
            this.ucSymbolItem.Name = "ucSymbolItem";
            this.ucSymbolItem.Padding = new System.Windows.Forms.Padding(1);
            this.ucSymbolItem.Size = new System.Drawing.Size(345, 164);
            this.ucSymbolItem.TabIndex = 0;
            this.ucSymbolItem.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucSymbolItem_MouseClick);
            // 
            // UCSingleSymbolConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox3);
            this.Name = "UCSingleSymbolConfig";
            this.Size = new System.Drawing.Size(355, 234);
            this.Load += new System.EventHandler(this.UCSingleSymbolConfig_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        private void ucSymbolItem_MouseClick(object sender, MouseEventArgs e)
        {
            frmSymbolSelector sel = new frmSymbolSelector();
            sel.ShowInTaskbar = false;
            // Seeds the dialog with a snapshot of the current swatch so the user starts from the
            // existing style.
            sel.FSymbol = ucSymbolItem.FSymbol;
            // Cancel or closing the dialog leaves the swatch unchanged.
            if (sel.ShowDialog(this) == DialogResult.OK)
            {
                ucSymbolItem.FSymbol = sel.FSymbol;
            }
        }
    }

    #endregion
}
