namespace Elrozo.Mobile.Shape2KOTool
{
    partial class frmLabelInfoSetting
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.comboBoxMainFileds = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.lbFontAndSize = new System.Windows.Forms.Label();
            this.cboxMinScale = new System.Windows.Forms.ComboBox();
            this.cboxMaxScale = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnFont = new System.Windows.Forms.Button();
            this.btnColor = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.cboxShowLabel = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxMainFileds
            // 
            this.comboBoxMainFileds.DisplayMember = "FieldName";
            this.comboBoxMainFileds.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMainFileds.FormattingEnabled = true;
            this.comboBoxMainFileds.Location = new System.Drawing.Point(78, 10);
            this.comboBoxMainFileds.Name = "comboBoxMainFileds";
            this.comboBoxMainFileds.Size = new System.Drawing.Size(189, 20);
            this.comboBoxMainFileds.TabIndex = 17;
            this.comboBoxMainFileds.ValueMember = "FieldName";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 14);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 16;
            this.label6.Text = "标注字段：";
            // 
            // fontDialog1
            // 
            this.fontDialog1.ShowEffects = false;
            // 
            // lbFontAndSize
            // 
            this.lbFontAndSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbFontAndSize.Location = new System.Drawing.Point(78, 43);
            this.lbFontAndSize.Name = "lbFontAndSize";
            this.lbFontAndSize.Size = new System.Drawing.Size(189, 56);
            this.lbFontAndSize.TabIndex = 18;
            this.lbFontAndSize.Text = "字体颜色KMaker";
            this.lbFontAndSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cboxMinScale
            // 
            this.cboxMinScale.FormattingEnabled = true;
            this.cboxMinScale.Items.AddRange(new object[] {
            "0",
            "500",
            "1000",
            "2000",
            "5000",
            "10000",
            "25000",
            "50000",
            "100000"});
            this.cboxMinScale.Location = new System.Drawing.Point(146, 144);
            this.cboxMinScale.Name = "cboxMinScale";
            this.cboxMinScale.Size = new System.Drawing.Size(121, 20);
            this.cboxMinScale.TabIndex = 27;
            this.cboxMinScale.Text = "0";
            this.cboxMinScale.TextChanged += new System.EventHandler(this.cboxMaxScale_TextChanged);
            // 
            // cboxMaxScale
            // 
            this.cboxMaxScale.FormattingEnabled = true;
            this.cboxMaxScale.Items.AddRange(new object[] {
            "0",
            "500",
            "1000",
            "2000",
            "5000",
            "10000",
            "25000",
            "50000",
            "100000"});
            this.cboxMaxScale.Location = new System.Drawing.Point(146, 114);
            this.cboxMaxScale.Name = "cboxMaxScale";
            this.cboxMaxScale.Size = new System.Drawing.Size(121, 20);
            this.cboxMaxScale.TabIndex = 26;
            this.cboxMaxScale.Text = "0";
            this.cboxMaxScale.TextChanged += new System.EventHandler(this.cboxMaxScale_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(116, 147);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(23, 12);
            this.label5.TabIndex = 25;
            this.label5.Text = "1：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(116, 116);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 12);
            this.label4.TabIndex = 24;
            this.label4.Text = "1：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 148);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 12);
            this.label3.TabIndex = 23;
            this.label3.Text = "最小可见比例尺：";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 117);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(101, 12);
            this.label7.TabIndex = 22;
            this.label7.Text = "最大可见比例尺：";
            // 
            // btnFont
            // 
            this.btnFont.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnFont.Location = new System.Drawing.Point(11, 43);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(61, 23);
            this.btnFont.TabIndex = 28;
            this.btnFont.Text = "字体";
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // btnColor
            // 
            this.btnColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnColor.Location = new System.Drawing.Point(11, 76);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new System.Drawing.Size(61, 23);
            this.btnColor.TabIndex = 29;
            this.btnColor.Text = "颜色";
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(75, 229);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 30;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(167, 229);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 31;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cboxShowLabel
            // 
            this.cboxShowLabel.AutoSize = true;
            this.cboxShowLabel.Location = new System.Drawing.Point(33, 23);
            this.cboxShowLabel.Name = "cboxShowLabel";
            this.cboxShowLabel.Size = new System.Drawing.Size(72, 16);
            this.cboxShowLabel.TabIndex = 32;
            this.cboxShowLabel.Text = "显示标注";
            this.cboxShowLabel.UseVisualStyleBackColor = true;
            this.cboxShowLabel.CheckedChanged += new System.EventHandler(this.cboxShowLabel_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lbFontAndSize);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.comboBoxMainFileds);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.btnColor);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.btnFont);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.cboxMinScale);
            this.panel1.Controls.Add(this.cboxMaxScale);
            this.panel1.Enabled = false;
            this.panel1.Location = new System.Drawing.Point(22, 45);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(280, 166);
            this.panel1.TabIndex = 33;
            // 
            // frmLabelInfoSetting
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(323, 266);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cboxShowLabel);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLabelInfoSetting";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "标注样式设置";
            this.Load += new System.EventHandler(this.frmLabelInfoSetting_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox comboBoxMainFileds;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.Label lbFontAndSize;
        private System.Windows.Forms.ComboBox cboxMinScale;
        private System.Windows.Forms.ComboBox cboxMaxScale;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnFont;
        private System.Windows.Forms.Button btnColor;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.CheckBox cboxShowLabel;
        private System.Windows.Forms.Panel panel1;
    }
}
