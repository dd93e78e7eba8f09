/*
 * A clickable swatch that shows a fill symbol and converts it to and from XSDClass symbol objects.
 * The control's own BackColor serves as the border colour, seen through a Padding ring sized from
 * the border width. The inner panel1 shows the fill colour or a stretched fill image. Reading
 * FSymbol builds an SFSymbol or PFSymbol, depending on whether an image is set, plus an SLSymbol
 * outline; writing FSymbol applies the outline and fill back. Clicks on panel1 are raised again as
 * this control's MouseClick so a container can handle the whole swatch.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elrozo.Mobile.Shape2KOTool.SymbolSetting
{
    /// <summary>
    /// 符号框
    /// </summary>
    public class UCSymbolItem : UserControl
    {
        /// <summary>
        /// Holds the Url of the last PFSymbol assigned and is reused when FSymbol is read. While it
        /// is empty, every read generates a new Url.
        /// </summary>
        private string url = string.Empty;

        /// <summary>
        /// 宽度
        /// </summary>
        private double boderWidth = 0;

        /// <summary>
        /// 样式类型
        /// </summary>
        public Int32 SymbolTab { get; set; }

        #region 自动生成的代码

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// 宽度
        /// </summary>
        public double BoderWidth
        {
            get => boderWidth;
            set
            {
                boderWidth = value;
                // Widths strictly between 0 and 1 get a 1-pixel ring so a thin outline stays
                // visible, e.g. 0.5 gives padding 1. Other widths are rounded with Math.Round's
                // banker's rounding: 1.4 gives 1, 2.6 gives 3, 2.5 gives 2, and 0 hides the
                // border.
                if (boderWidth < 1 && boderWidth > 0)
                {
                    Padding = new Padding(1);
                }
                else
                {
                    int w = (int)Math.Round(boderWidth);
                    Padding = new Padding(w, w, w, w);
                }
            }
        }

        /// <summary>
        /// 填充颜色
        /// </summary>
        public Color FillColor
        {
            get => panel1.BackColor;
            set => panel1.BackColor = value;
        }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color BorderColor
        {
            // The border is this control's own background, showing through the padding around
            // panel2.
            get => BackColor;
            set => BackColor = value;
        }

        /// <summary>
        /// 填充图片
        /// </summary>
        public Image FillImage
        {
            get => panel1.BackgroundImage;
            set
            {
                // The control owns its fill image: replacing or clearing it disposes the previous
                // one.
                if (panel1.BackgroundImage != null)
                    panel1.BackgroundImage.Dispose();
                panel1.BackgroundImage = value;
            }
        }

        private void panel1_MouseClick(object sender, MouseEventArgs e)
        {
            // Raises the click as this control's own event, which UCSingleSymbolConfig listens to.
            this.OnMouseClick(e);
        }

        /// <summary>
        /// 当前样式
        /// </summary>
        public XSDClass.FSymbol FSymbol
        {
            get
            {
                XSDClass.FSymbol re;

                // Whether an image is present alone decides a solid versus picture fill. FillColor
                // is ignored for picture fills.
                if (panel1.BackgroundImage == null)
                {
                    re = new XSDClass.SFSymbol()
                    {
                        Color = XSDClass.CommonMethod.GetInt4ColorFromColor(this.FillColor)
                    };
                }
                else
                {
                    // The image is re-encoded to base64 and tagged as PNG. When no Url is stored,
                    // a GUID without hyphens (32 hex characters) is used, so repeated reads give
                    // different Urls.
                    re = new XSDClass.PFSymbol()
                    {
                        ImageData = XSDClass.CommonMethod.GetBase64FromImage(this.FillImage),
                        ContentType = "image/png",
                        Height = this.FillImage.Height,
                        Width = this.FillImage.Width,
                        Url = string.IsNullOrEmpty(url) ? Guid.NewGuid().ToString().Replace("-", "") : url
                    };
                }

                // Every symbol gets an outline taken from the current border colour and the stored
                // width, not the rounded padding.
                re.Outline = new XSDClass.SLSymbol()
                {
                    Color = XSDClass.CommonMethod.GetInt4ColorFromColor(this.BorderColor),
                    Width = this.BoderWidth

                };

                return re;
            }
            set
            {
                // A null symbol is ignored. A non-null one needs an Outline and colour arrays with
                // at least four entries.
                if (value != null)
                {
                    this.BoderWidth = value.Outline.Width;
                    // Colour arrays are ordered R, G, B, A, e.g. {255, 0, 0, 128} becomes
                    // half-transparent red through FromArgb(128, 255, 0, 0).
                    this.BorderColor = Color.FromArgb(value.Outline.Color[3], value.Outline.Color[0], value.Outline.Color[1], value.Outline.Color[2]);
                    if (value is XSDClass.SFSymbol)
                    {
                        var t = value as XSDClass.SFSymbol;
                        this.FillImage = null;
                        this.FillColor = Color.FromArgb(t.Color[3], t.Color[0], t.Color[1], t.Color[2]);
                    }
                    else if (value is XSDClass.PFSymbol)
                    {
                        var t = value as XSDClass.PFSymbol;
                        // A picture fill keeps the previous FillColor. Because panel1 now has a
                        // background image, later reads return a PFSymbol.
                        this.FillImage = XSDClass.CommonMethod.GetImageFromBase64(t.ImageData);
                        this.url = t.Url;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(163, 117);
            this.panel1.TabIndex = 0;
            this.panel1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseClick);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(1, 1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(163, 117);
            this.panel2.TabIndex = 1;
            // 
            // UCSymbolItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Blue;
            this.Controls.Add(this.panel2);
            this.Name = "UCSymbolItem";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(165, 119);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        #region Constructor

        public UCSymbolItem()
        {
            InitializeComponent();
        }

        #endregion
    }
}
