/*
 * Provides a settings window for drawing double lines. The window holds one DrawParam object,
 * loads its controls from it, and each control handler writes its change back into that same
 * object. The parameterized constructor adopts the caller's DrawParam, so edits reach the caller's
 * instance without any copying. Clicking the start button raises StartDrawEvent with that object.
 * SetParam decides which panels are visible for image-identify and polygon modes, and the width
 * fine-tune value is checked against 0.1 to 10 when the mouse leaves its text box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using KGIS.Framework.Platform;

namespace Elrozo.Plugin.EngineEditor.Views
{
    /// <summary>
    /// FrmDrawDoublePolyline.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDrawDoublePolyline
    {
        /// <summary>
        /// Shared state for every handler below; the parameterized constructor replaces it with the
        /// caller's object.
        /// </summary>
        DrawParam DrawParam = new DrawParam();
        public delegate void StartDrawHandler(DrawParam drawParam);
        /// <summary>
        /// Raised only from btnStartDraw_Click; with no subscriber, clicking start does nothing.
        /// </summary>
        public event StartDrawHandler StartDrawEvent;


        /// <summary>
        /// Fills this form's own DrawParam with center-line mode, width 10, polyline output and the
        /// default land class, but does not set DataContext, fill combDrawMode or show the window.
        /// </summary>
        public FrmDrawDoublePolyline()
        {
            InitializeComponent();
            DrawParam.DrawMode = DrawMode.LeftAndRight;
            DrawParam.Width = 10;
            DrawParam.OutType = "Polyline";
            DrawParam.DLBM = "1004-城镇村道路用地";
        }

        /// <param name="pDrawParam"></param>
        /// <param name="p">0默认 1：图斑</param>
        public FrmDrawDoublePolyline(DrawParam pDrawParam, int p = 0)
        {
            InitializeComponent();
            // A value of -1 hides the width panel and the auto-option checkboxes; any other value
            // keeps the XAML layout.
            if (p == -1)
            {
                paraXWKD.Visibility = Visibility.Hidden;
                spAutoCheckbox.Visibility = Visibility.Hidden;
            }
            // The selection handler passes the selected value to Enum.Parse, so a CODE that is not
            // a DrawMode name would throw there; LeftAndRight matches the member set in the
            // default constructor.
            var combDrawModeDic = new List<DataDicTionary>();
            combDrawModeDic.Add(new DataDicTionary() { CODE = "LeftAndRight", NAME = "中心线" });
            combDrawModeDic.Add(new DataDicTionary() { CODE = "Left", NAME = "左边线" });
            combDrawModeDic.Add(new DataDicTionary() { CODE = "Right", NAME = "右边线" });
            combDrawMode.ItemsSource = combDrawModeDic;

            this.DrawParam = pDrawParam;
            // An empty or whitespace land class falls back to the default before binding, so the
            // cmbDL search below has a value to match.
            if (string.IsNullOrWhiteSpace(DrawParam.DLBM))
            {
                DrawParam.DLBM = "1004-城镇村道路用地";
            }
            // DataContext is set after DLBM is defaulted, so the bindings see the filled-in value.
            this.DataContext = DrawParam;
            if (DrawParam != null && !string.IsNullOrWhiteSpace(DrawParam.DLBM))
            {
                // Looks for an item whose Content equals DLBM exactly. The loop does not break, so
                // the last match wins; if nothing matches, the XAML selection is kept.
                for (int i = 0; i < cmbDL.Items.Count; i++)
                {
                    ComboBoxItem item = cmbDL.Items[i] as ComboBoxItem;
                    if (item.Content.Equals(DrawParam.DLBM))
                    {
                        cmbDL.SelectedIndex = i;
                    }
                }
            }
            // The checkboxes are loaded once here; their Click handlers write changes back into
            // DrawParam.
            cbAutoClose.IsChecked = DrawParam.IsAutoClose;
            cbAutoStep.IsChecked = DrawParam.IsAutoStep;
            cbAutoTrack.IsChecked = DrawParam.IsAutoTrack;

            // The stored SetWidth is kept only when it lies between 0.1 and 10 inclusive. For
            // example, 0.05 is replaced by the number already in txtSetWidth.
            if (DrawParam.SetWidth >= 0.1 && DrawParam.SetWidth <= 10)
            {
                txtSetWidth.Text = DrawParam.SetWidth.ToString();
            }
            else
            {
                DrawParam.SetWidth = txtSetWidth.Text.Trim().ToDouble();
            }
            // Starts in the polygon layout without image identify: width panel, cmbDL and
            // laSetWidth visible, auto-close hidden.
            SetParam(false, true);
            ExtensionShowWindow.ShowInMainForm(this, false);
        }

        /// <summary>
        /// For example, (true, true) shows paraAutoIdentity and cmbDL and hides paraXWKD,
        /// cbAutoClose and laSetWidth. laSetWidth appears only for (false, true).
        /// </summary>
        public void SetParam(bool IsImgIdentity, bool IsPolygon)
        {
            try
            {
                if (IsImgIdentity)
                {
                    paraAutoIdentity.Visibility = Visibility.Visible;
                    paraXWKD.Visibility = Visibility.Hidden;
                }
                else
                {
                    paraAutoIdentity.Visibility = Visibility.Hidden;
                    paraXWKD.Visibility = Visibility.Visible;
                }

                if (IsPolygon)
                {
                    cmbDL.Visibility = Visibility.Visible;
                    cbAutoClose.Visibility = Visibility.Hidden;
                }
                else
                {
                    cbAutoClose.Visibility = Visibility.Visible;
                    cmbDL.Visibility = Visibility.Hidden;
                }
                if (!IsImgIdentity & IsPolygon)
                {
                    laSetWidth.Visibility = Visibility.Visible;
                }
                else
                {
                    laSetWidth.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failure can leave visibility partly
                // updated.
                LogAPI.Debug("画双线期间 设置参数 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("画双线期间 设置参数 时异常信息结束");
            }
        }

        /// <summary>
        /// 选择绘制模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // The Tag must hold a DrawMode member name, or Enum.Parse throws.
            DrawParam.DrawMode = (DrawMode)System.Enum.Parse(typeof(DrawMode), rb.Tag.ToString());
        }
        /// <summary>
        /// 开始绘制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStartDraw_Click(object sender, RoutedEventArgs e)
        {
            if (StartDrawEvent != null)
            {
                StartDrawEvent(DrawParam);
            }
        }
        /// <summary>
        /// 绘制类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutTypeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            DrawParam.OutType = rb.Tag.ToString();


            // Polygon output forces auto-close on and locks the box. Switching back to Polyline
            // unlocks it but leaves it checked.
            switch (rb.Tag.ToString())
            {
                case "Polyline":
                    cbAutoClose.IsEnabled = true;
                    break;
                case "Polygon":
                    cbAutoClose.IsEnabled = false;
                    cbAutoClose.IsChecked = true;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 是否自动闭合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAutoClose_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) check state counts as false.
            DrawParam.IsAutoClose = cbAutoClose.IsChecked ?? false;
        }
        /// <summary>
        /// 比例尺设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spinScale_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
        }


        #region 其他设置事件
        private void combDrawMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DrawParam.DrawMode = (DrawMode)System.Enum.Parse(typeof(DrawMode), combDrawMode.SelectedValue.ToString());
        }
        private void cbAutoTrack_Click(object sender, RoutedEventArgs e)
        {
            if (cbAutoTrack.IsChecked == true)
            {
                DrawParam.IsAutoTrack = true;
            }
            else
            {
                DrawParam.IsAutoTrack = false;
            }
        }

        private void cbAutoStep_Click(object sender, RoutedEventArgs e)
        {
            if (cbAutoStep.IsChecked == true)
            {
                DrawParam.IsAutoStep = true;
            }
            else
            {
                DrawParam.IsAutoStep = false;
            }
        }

        #endregion

        private void cmbDL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads the item by SelectedIndex; a null Content is stored as an empty string.
            ComboBoxItem item = (ComboBoxItem)cmbDL.Items[cmbDL.SelectedIndex];
            if (item.Content != null)
            {
                DrawParam.DLBM = item.Content.ToString();
            }
            else
            {
                DrawParam.DLBM = string.Empty;
            }
        }

        private void paraWidth_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Rounds to two decimals away from zero, so 2.345 becomes 2.35; text that does not
            // parse leaves Value unchanged.
            decimal value = 10;
            if (decimal.TryParse(paraWidth.Text, out value))
            {
                paraWidth.Value = Math.Round(value, 2, MidpointRounding.AwayFromZero);
            }
        }

        private void txtSetWidth_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Validation runs when the mouse leaves the box, not on each keystroke.
            string para = txtSetWidth.Text.Trim();
            double num;
            if (!double.TryParse(para, out num))
            {
                MessageHelper.ShowError("数值不合法！");
                return;
            }
            // Rounds to one decimal before the range check. For example, 3.14 is accepted as 3.1,
            // while 0.04 rounds to 0 and is rejected.
            var lastValue = Math.Round(num, 1);
            if (lastValue < 0.1 || lastValue > 10)
            {
                MessageHelper.ShowTips("微调值须在0.1-10之间！");
                // A rejected value restores the text to the last accepted SetWidth.
                this.txtSetWidth.Text = DrawParam.SetWidth.ToString();
            }
            else
            {
                this.txtSetWidth.Text = lastValue.ToString();
                this.DrawParam.SetWidth = lastValue;
            }
        }

        private void DXWindow_Closed(object sender, EventArgs e)
        {
            // Removes the bindings set on the window object itself when it closes.
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
        }
    }
}
