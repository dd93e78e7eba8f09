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
            Button btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(12, 347), Size = new Size(60, 25) };
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(88, 347), Size = new Size(60, 25) };
            ucSymbolItemConfig = new UCSymbolItemConfig { Location = new Point(4, 4), Size = new Size(152, 337) };
            Controls.AddRange(new Control[] { ucSymbolItemConfig, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(160, 380);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "样式选择";
        }

        public XSDClass.FSymbol FSymbol
        {
            get => ucSymbolItemConfig.FSymbol;
            set => ucSymbolItemConfig.FSymbol = value;
        }
    }
}
