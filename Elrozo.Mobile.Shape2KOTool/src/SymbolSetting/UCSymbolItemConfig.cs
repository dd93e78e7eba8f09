/*
 * Edits a fill symbol through a live preview. Each editor's change handler writes its value
 * straight into the preview control, and the FSymbol getter reads the symbol back from that
 * preview. The FSymbol setter works the other way: it fills the editors from a symbol, and their
 * change events carry the values into the preview. A loaded image is kept in the load button's Tag
 * and shared with the preview.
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
    /// ISymbol样式配置
    /// </summary>
    public class UCSymbolItemConfig : UserControl
    {
        #endregion

        #region Constructor

        public UCSymbolItemConfig()
        {
            // Initial editor values are assigned before their handlers are attached, so they do
            // not reach the preview; the preview starts from the white fill and blue outline the
            // designer code gives it.
            InitializeComponent();
        }

        #endregion

        #region Private Methon

        /// <summary>
        /// 样式信息显示框
        /// </summary>
        private UCSymbolItem ucSymbolItem1;

        /// <summary>
        /// 边框宽度
        /// </summary>
        private Label label3;

        /// <summary>
        /// 边框宽度
        /// </summary>
        private NumericUpDown numBorderWidth;

        /// <summary>
        /// 边框颜色
        /// </summary>
        private Label label2;
        /// <summary>
        /// 填充颜色
        /// </summary>
        private Label label1;
        /// <summary>
        /// 使用色块
        /// </summary>
        private RadioButton rbtnColor;
        /// <summary>
        /// 使用图片
        /// </summary>
        private RadioButton rbtnImage;

        /// <summary>
        /// Colour swatches: their BackColorChanged event drives the preview, and their Color
        /// property supplies the RGB part that the opacity boxes combine with alpha.
        /// </summary>
        private UCPanelColor ucFillColor;
        private UCPanelColor ucBorderColor;
        private Label label4;
        private Button btnLoadImage;
        private Label label5;
        /// <summary>
        /// The opacity boxes run from 0 to 1 in steps of 0.1 with two decimals, matching the
        /// times-255 alpha mapping in the handlers.
        /// </summary>
        private NumericUpDown numFillOpacity;
        private NumericUpDown numBorderOpacity;
        private Label label6;
        /// <summary>
        /// Only PNG files are offered, in line with the image/png content type the preview writes
        /// for picture symbols.
        /// </summary>
        private OpenFileDialog openFileDialog1;

        /// <summary>
        /// Both radio buttons share this handler; it switches the editors between image and colour
        /// mode and shows the loaded image only in image mode.
        /// </summary>
        private void rbtnImage_CheckedChanged(object sender, EventArgs e)
        {
            // The border editors stay enabled in both modes, because either kind of symbol has an
            // outline.
            this.label4.Enabled = this.rbtnImage.Checked;
            this.btnLoadImage.Enabled = this.rbtnImage.Checked;
            this.label1.Enabled = !this.rbtnImage.Checked;
            this.ucFillColor.Enabled = !this.rbtnImage.Checked;
            this.label5.Enabled = !this.rbtnImage.Checked;
            this.numFillOpacity.Enabled = !this.rbtnImage.Checked;
            // The loaded image stays in the button's Tag when colour mode is picked, so switching
            // back to image mode restores it.
            ucSymbolItem1.FillImage = this.rbtnImage.Checked ? this.btnLoadImage.Tag as Image : null;
        }

        private void numBorderWidth_ValueChanged(object sender, EventArgs e)
        {
            // The box keeps one decimal; the preview draws any width between 0 and 1 as a 1-pixel
            // border.
            ucSymbolItem1.BoderWidth = (double)numBorderWidth.Value;
        }

        private void ucFillColor_BackColorChanged(object sender, EventArgs e)
        {
            // Opacity 0 to 1 becomes alpha 0 to 255 and is truncated, so 0.5 gives 127.
            ucSymbolItem1.FillColor = Color.FromArgb((int)(numFillOpacity.Value * 255), ucFillColor.Color);
        }

        private void ucBorderColor_BackColorChanged(object sender, EventArgs e)
        {
            // Same alpha mapping as the fill: opacity 1 gives alpha 255.
            ucSymbolItem1.BorderColor = Color.FromArgb((int)(numBorderOpacity.Value * 255), ucBorderColor.Color);
        }

        private void numFillOpacity_ValueChanged(object sender, EventArgs e)
        {
            // A change to the opacity alone reapplies alpha to the current swatch colour, so this
            // expression must stay the same as the one in the swatch handler.
            ucSymbolItem1.FillColor = Color.FromArgb((int)(numFillOpacity.Value * 255), ucFillColor.Color);
        }

        private void numBorderOpacity_ValueChanged(object sender, EventArgs e)
        {
            ucSymbolItem1.BorderColor = Color.FromArgb((int)(numBorderOpacity.Value * 255), ucBorderColor.Color);
        }

        private void btnLoadImage_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the current image and preview unchanged.
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                // The new image is kept in the Tag and also handed to the preview, so both hold
                // the same instance.
                Image img = Image.FromFile(openFileDialog1.FileName);
                this.SetbtnLoadImage(img);
                ucSymbolItem1.FillImage = img;
            }
        }

        /// <summary>
        /// Disposes the image held before and stores the new one, so at most one loaded image stays
        /// alive in the Tag.
        /// </summary>
        private void SetbtnLoadImage(Image img)
        {
            if (btnLoadImage.Tag != null)
            {
                // A non-image value in the Tag is dropped without being disposed.
                Image oimg = btnLoadImage.Tag as Image;
                if (oimg != null)
                    oimg.Dispose();
                btnLoadImage.Tag = null;
            }
            btnLoadImage.Tag = img;
        }

        /// <summary>
        /// 样式信息
        /// </summary>
        public XSDClass.FSymbol FSymbol
        {
            get
            {
                // The symbol is built from the preview, so image mode with no image loaded still
                // returns a solid colour symbol.
                return ucSymbolItem1.FSymbol;
            }
            set
            {
                // A null symbol is ignored and the editors keep their current values.
                if (value == null)
                    return;
                if (value is XSDClass.SFSymbol)
                {
                    var sf = value as XSDClass.SFSymbol;
                    // Checking this raises the shared radio handler, which clears the preview's
                    // image before the fill colour is set.
                    this.rbtnColor.Checked = true;
                    this.ucFillColor.Color = XSDClass.CommonMethod.GetColorFromInt4Color(sf.Color);
                    // Alpha 0 to 255 is mapped back to 0 to 1 for the opacity box; 128 becomes
                    // about 0.5.
                    this.numFillOpacity.Value = (decimal)(sf.Color[3] / 255.0);
                    // A colour symbol discards any image loaded earlier.
                    this.SetbtnLoadImage(null);
                }
                else if (value is XSDClass.PFSymbol)
                {
                    var pfs = value as XSDClass.PFSymbol;
                    // The radio handler runs first and shows the old Tag image, which is then
                    // replaced by the decoded one.
                    this.rbtnImage.Checked = true;
                    Image img = XSDClass.CommonMethod.GetImageFromBase64(pfs.ImageData);
                    // The preview shares the image kept in the Tag.
                    this.SetbtnLoadImage(img);
                    ucSymbolItem1.FillImage = img;
                }
                // Outline values are applied after the fill for both kinds of symbol; each
                // assignment that changes a value raises the change handlers that update the
                // preview. The width box may already hold the width, so the preview is given it too.
                ucBorderColor.Color = XSDClass.CommonMethod.GetColorFromInt4Color(value.Outline.Color);
                // The width must fall within the box's range, which is 0 to 100 by default, or the
                // assignment throws.
                numBorderWidth.Value = (decimal)value.Outline.Width;
                ucSymbolItem1.BoderWidth = value.Outline.Width;
                // Alpha is index 3 of the colour array, so 255 gives opacity 1; the border swatch
                // is set first so the opacity handler combines with the new colour.
                numBorderOpacity.Value = (decimal)(value.Outline.Color[3] / 255.0);
            }
        }

        #region 自动生成的代码
        private System.ComponentModel.IContainer components = null;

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
        /// The preview is handed an explicit solid symbol: white fill, opaque blue solid outline of
        /// width 0, shown as a 1-pixel border through the padding assigned afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            XSDClass.SFSymbol sFSymbol1 = new XSDClass.SFSymbol();
            XSDClass.SLSymbol sLSymbol1 = new XSDClass.SLSymbol();
            this.ucSymbolItem1 = new UCSymbolItem();
            this.label3 = new System.Windows.Forms.Label();
            this.numBorderWidth = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.rbtnColor = new System.Windows.Forms.RadioButton();
            this.rbtnImage = new System.Windows.Forms.RadioButton();
            this.ucFillColor = new UCPanelColor();
            this.ucBorderColor = new UCPanelColor();
            this.label4 = new System.Windows.Forms.Label();
            this.btnLoadImage = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.numFillOpacity = new System.Windows.Forms.NumericUpDown();
            this.numBorderOpacity = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.numBorderWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFillOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBorderOpacity)).BeginInit();
            this.SuspendLayout();
            // 
            // ucSymbolItem1
            // 
            this.ucSymbolItem1.BackColor = System.Drawing.Color.Blue;
            this.ucSymbolItem1.BoderWidth = ((double)(0D));
            this.ucSymbolItem1.BorderColor = System.Drawing.Color.Blue;
            this.ucSymbolItem1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucSymbolItem1.FillColor = System.Drawing.Color.White;
            this.ucSymbolItem1.FillImage = null;
            sFSymbol1.Color = new int[] {
        255,
        255,
        255,
        255};
            sLSymbol1.Color = new int[] {
        0,
        0,
        255,
        255};
            sLSymbol1.Style = Elrozo.Mobile.Shape2KOTool.XSDClass.esriSimpleLineStyle.esriSLSSolid;
            sLSymbol1.Type = "esriSLS";
            sLSymbol1.Width = ((double)(0D));
            sFSymbol1.Outline = sLSymbol1;
            sFSymbol1.Style = Elrozo.Mobile.Shape2KOTool.XSDClass.esriSimpleFillStyle.esriSFSSolid;
            sFSymbol1.Type = "esriSFS";
            this.ucSymbolItem1.FSymbol = sFSymbol1;
            this.ucSymbolItem1.Location = new System.Drawing.Point(0, 0);
            this.ucSymbolItem1.Name = "ucSymbolItem1";
            this.ucSymbolItem1.Padding = new System.Windows.Forms.Padding(1);
            this.ucSymbolItem1.Size = new System.Drawing.Size(152, 119);
            this.ucSymbolItem1.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 279);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 19;
            this.label3.Text = "边框宽度:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numBorderWidth
            // 
            this.numBorderWidth.DecimalPlaces = 1;
            this.numBorderWidth.Location = new System.Drawing.Point(96, 275);
            this.numBorderWidth.Name = "numBorderWidth";
            this.numBorderWidth.Size = new System.Drawing.Size(47, 21);
            this.numBorderWidth.TabIndex = 18;
            this.numBorderWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numBorderWidth.Value = new decimal(new int[] {
        4,
        0,
        0,
        65536});
            this.numBorderWidth.ValueChanged += new System.EventHandler(this.numBorderWidth_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 250);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 12);
            this.label2.TabIndex = 17;
            this.label2.Text = "边框颜色:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 163);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 15;
            this.label1.Text = "填充颜色:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rbtnColor
            // 
            this.rbtnColor.AutoSize = true;
            this.rbtnColor.Checked = true;
            this.rbtnColor.Location = new System.Drawing.Point(96, 131);
            this.rbtnColor.Name = "rbtnColor";
            this.rbtnColor.Size = new System.Drawing.Size(47, 16);
            this.rbtnColor.TabIndex = 13;
            this.rbtnColor.TabStop = true;
            this.rbtnColor.Text = "颜色";
            this.rbtnColor.UseVisualStyleBackColor = true;
            this.rbtnColor.CheckedChanged += new System.EventHandler(this.rbtnImage_CheckedChanged);
            // 
            // rbtnImage
            // 
            this.rbtnImage.AutoSize = true;
            this.rbtnImage.Location = new System.Drawing.Point(11, 131);
            this.rbtnImage.Name = "rbtnImage";
            this.rbtnImage.Size = new System.Drawing.Size(47, 16);
            this.rbtnImage.TabIndex = 12;
            this.rbtnImage.Text = "图片";
            this.rbtnImage.UseVisualStyleBackColor = true;
            this.rbtnImage.CheckedChanged += new System.EventHandler(this.rbtnImage_CheckedChanged);
            // 
            // ucFillColor
            // 
            this.ucFillColor.BackColor = System.Drawing.Color.White;
            this.ucFillColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ucFillColor.Color = System.Drawing.Color.White;
            this.ucFillColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ucFillColor.Location = new System.Drawing.Point(96, 157);
            this.ucFillColor.Name = "ucFillColor";
            this.ucFillColor.Size = new System.Drawing.Size(47, 23);
            this.ucFillColor.TabIndex = 20;
            this.ucFillColor.BackColorChanged += new System.EventHandler(this.ucFillColor_BackColorChanged);
            // 
            // ucBorderColor
            // 
            this.ucBorderColor.BackColor = System.Drawing.Color.Blue;
            this.ucBorderColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ucBorderColor.Color = System.Drawing.Color.Blue;
            this.ucBorderColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ucBorderColor.Location = new System.Drawing.Point(96, 245);
            this.ucBorderColor.Name = "ucBorderColor";
            this.ucBorderColor.Size = new System.Drawing.Size(47, 23);
            this.ucBorderColor.TabIndex = 21;
            this.ucBorderColor.BackColorChanged += new System.EventHandler(this.ucBorderColor_BackColorChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Enabled = false;
            this.label4.Location = new System.Drawing.Point(16, 220);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 12);
            this.label4.TabIndex = 22;
            this.label4.Text = "填充图片:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnLoadImage
            // 
            this.btnLoadImage.Enabled = false;
            this.btnLoadImage.Location = new System.Drawing.Point(96, 215);
            this.btnLoadImage.Name = "btnLoadImage";
            this.btnLoadImage.Size = new System.Drawing.Size(47, 23);
            this.btnLoadImage.TabIndex = 23;
            this.btnLoadImage.Text = "浏览";
            this.btnLoadImage.UseVisualStyleBackColor = true;
            this.btnLoadImage.Click += new System.EventHandler(this.btnLoadImage_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 191);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(71, 12);
            this.label5.TabIndex = 24;
            this.label5.Text = "填充透明度:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numFillOpacity
            // 
            this.numFillOpacity.DecimalPlaces = 2;
            this.numFillOpacity.Increment = new decimal(new int[] {
        1,
        0,
        0,
        65536});
            this.numFillOpacity.Location = new System.Drawing.Point(96, 187);
            this.numFillOpacity.Maximum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.numFillOpacity.Name = "numFillOpacity";
            this.numFillOpacity.Size = new System.Drawing.Size(47, 21);
            this.numFillOpacity.TabIndex = 25;
            this.numFillOpacity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numFillOpacity.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.numFillOpacity.ValueChanged += new System.EventHandler(this.numFillOpacity_ValueChanged);
            // 
            // numBorderOpacity
            // 
            this.numBorderOpacity.DecimalPlaces = 2;
            this.numBorderOpacity.Increment = new decimal(new int[] {
        1,
        0,
        0,
        65536});
            this.numBorderOpacity.Location = new System.Drawing.Point(96, 303);
            this.numBorderOpacity.Maximum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.numBorderOpacity.Name = "numBorderOpacity";
            this.numBorderOpacity.Size = new System.Drawing.Size(47, 21);
            this.numBorderOpacity.TabIndex = 27;
            this.numBorderOpacity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numBorderOpacity.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.numBorderOpacity.ValueChanged += new System.EventHandler(this.numBorderOpacity_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(4, 308);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(71, 12);
            this.label6.TabIndex = 26;
            this.label6.Text = "边框透明度:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "png|*.png";
            // 
            // UCSymbolItemConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numBorderOpacity);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numFillOpacity);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnLoadImage);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ucBorderColor);
            this.Controls.Add(this.ucFillColor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numBorderWidth);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rbtnColor);
            this.Controls.Add(this.rbtnImage);
            this.Controls.Add(this.ucSymbolItem1);
            this.Name = "UCSymbolItemConfig";
            this.Size = new System.Drawing.Size(152, 337);
            ((System.ComponentModel.ISupportInitialize)(this.numBorderWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFillOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBorderOpacity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }

    #endregion
}
