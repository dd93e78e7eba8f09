/*
 * Modal dialog that edits one label style: the label field, font, color and visible scale range.
 * Callers build it with the field list, may prefill it through SetLabelInfo, and read the result
 * through GetLabelInfo. Scale edits and OK both run CheckBLC, which throws on bad input; OK closes
 * the dialog only when the check passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Elrozo.Mobile.Shape2KOTool.XSDClass;

namespace Elrozo.Mobile.Shape2KOTool
{
    public partial class frmLabelInfoSetting : Form
    {
        /// <summary>
        /// 构造函数，带字段列表
        /// </summary>
        /// <param name="fields"></param>
        public frmLabelInfoSetting(List<ShapeFieldInfo> fields)
        {
            InitializeComponent();

            comboBoxMainFileds.DataSource = fields;
            // Overrides the designer's DisplayMember, so the list shows aliases while
            // SelectedValue stays the FieldName.
            comboBoxMainFileds.DisplayMember = "FieldAlias";
            comboBoxMainFileds.ValueMember = "FieldName";
        }

        private void frmLabelInfoSetting_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 获取生成的LabelInfo
        /// </summary>
        /// <returns></returns>
        public LabelingInfo GetLabelInfo()
        {
            // An unchecked box means no labeling, so null is returned.
            if (!cboxShowLabel.Checked)
                return null;
            // The scale texts are parsed again here; after a successful OK they have already
            // passed CheckBLC.
            return CommonMethod.GetLabelInfo(this.lbFontAndSize.Font, this.lbFontAndSize.ForeColor, this.comboBoxMainFileds.SelectedValue.ToString(), Convert.ToInt32(this.cboxMinScale.Text), Convert.ToInt32(this.cboxMaxScale.Text));
        }

        /// <summary>
        /// 设置显示的标注样式
        /// </summary>
        public void SetLabelInfo(LabelingInfo labelInfo)
        {
            cboxShowLabel.Checked = labelInfo != null;

            if (labelInfo != null)
            {
                // Each Text assignment fires the shared TextChanged handler, so CheckBLC compares
                // the new value with the other box's current text.
                this.cboxMaxScale.Text = labelInfo.MaxScale.ToString();
                this.cboxMinScale.Text = labelInfo.MinScale.ToString();

                // Brackets are stripped, e.g. "[NAME]" becomes "NAME", which selects the item
                // whose FieldName matches.
                if (!string.IsNullOrEmpty(labelInfo.LabelExpression))
                    this.comboBoxMainFileds.SelectedValue = labelInfo.LabelExpression.Replace("[", "").Replace("]", "");

                if (labelInfo.Symbol != null)
                {
                    // Decoration "underline" and weight "bold" each add a style bit, so both
                    // together give Underline | Bold; any other values give Regular.
                    if (labelInfo.Symbol.Font != null)
                        this.lbFontAndSize.Font = new System.Drawing.Font(labelInfo.Symbol.Font.Family, labelInfo.Symbol.Font.Size, (labelInfo.Symbol.Font.Decoration == "underline" ? FontStyle.Underline : FontStyle.Regular) | (labelInfo.Symbol.Font.Weight == "bold" ? FontStyle.Bold : FontStyle.Regular));

                    if (labelInfo.Symbol.Color != null)
                        this.lbFontAndSize.ForeColor = CommonMethod.GetColorFromInt4Color(labelInfo.Symbol.Color);
                }
            }
        }

        //设置字体
        private void btnFont_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current font; cancelling it leaves the label unchanged.
            fontDialog1.Font = lbFontAndSize.Font;
            if (fontDialog1.ShowDialog(this) == DialogResult.OK)
            {
                lbFontAndSize.Font = fontDialog1.Font;
            }
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            this.colorDialog1.Color = lbFontAndSize.ForeColor;
            if (this.colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                lbFontAndSize.ForeColor = colorDialog1.Color;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                CheckBLC();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cboxShowLabel_CheckedChanged(object sender, EventArgs e)
        {
            panel1.Enabled = cboxShowLabel.Checked;
        }

        /// <summary>
        /// Both scale boxes share this handler, so each edit is checked at once; for example,
        /// clearing a box prompts for an integer.
        /// </summary>
        private void cboxMaxScale_TextChanged(object sender, EventArgs e)
        {
            try
            {
                CheckBLC();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Throws on failure and never returns false. Text that cannot be parsed, including values
        /// beyond the Int32 range, gives the integer message.
        /// </summary>
        private bool CheckBLC()
        {
            //检查比例尺设置是否正确
            int maxScale = 0, minScale = 0;
            try
            {
                maxScale = Convert.ToInt32(cboxMaxScale.Text);
            }
            catch
            {
                throw new Exception("请输入整数");
            }
            if (maxScale < 0)
                throw new Exception("请输入正整数");
            try
            {
                minScale = Convert.ToInt32(cboxMinScale.Text);
            }
            catch
            {
                throw new Exception("请输入整数");
            }
            if (minScale < 0)
                throw new Exception("请输入正整数");
            // The denominators must satisfy max <= min: max 1000 with min 5000 passes, while max
            // 5000 with min 1000 throws. Equal values, such as the default 0 and 0, pass.
            if (maxScale > minScale)
                throw new Exception("最大可见比例尺应该大于最小可见比例尺");

            return true;
        }
    }
}
