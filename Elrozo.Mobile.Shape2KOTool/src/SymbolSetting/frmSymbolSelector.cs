/*
 * Modal dialog around a UCSymbolItemConfig that fills the form above a bottom button strip.
 * FSymbol passes straight through to that control, so callers set it before ShowDialog and read it
 * back after OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elrozo.Mobile.Shape2KOTool.SymbolSetting
{
    /// <summary>
    /// 样式选择: edits one fill symbol in a UCSymbolItemConfig; OK hands it back.
    /// </summary>
    public class frmSymbolSelector : Form
    {
        private UCSymbolItemConfig ucSymbolItemConfig;

        public frmSymbolSelector()
        {
            SuspendLayout();
            Button btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 75 };
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 75 };
            Panel panel = new Panel { Dock = DockStyle.Bottom, Height = 31, Padding = new Padding(3) };
            // Both buttons dock right and the later one docks first, so Cancel sits at the far
            // right with OK to its left.
            panel.Controls.AddRange(new Control[] { btnOk, btnCancel });
            ucSymbolItemConfig = new UCSymbolItemConfig { Dock = DockStyle.Fill };
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(160, 370);
            // The button panel docks first at the bottom, and the editor then fills the remaining
            // space.
            Controls.AddRange(new Control[] { ucSymbolItemConfig, panel });
            // Enter and Esc close the dialog as OK and Cancel through the buttons' DialogResult
            // values.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "样式选择";
            ResumeLayout(false);
        }

        public XSDClass.FSymbol FSymbol
        {
            get => ucSymbolItemConfig.FSymbol;
            set => ucSymbolItemConfig.FSymbol = value;
        }
    }
}
