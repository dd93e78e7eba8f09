using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elrozo.Mobile.Shape2KOTool.SymbolSetting
{
    /// <summary>
    /// 颜色块: shows Color as its BackColor; a click lets the user pick another colour.
    /// </summary>
    public class UCPanelColor : UserControl
    {
        /// <summary>
        /// Alpha is dropped, since the swatch cannot show it; callers apply opacity themselves.
        /// </summary>
        public Color Color
        {
            get => BackColor;
            set => BackColor = Color.FromArgb(255, value);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (ColorDialog dialog = new ColorDialog { Color = Color })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Color = dialog.Color;
                }
            }
        }
    }
}
