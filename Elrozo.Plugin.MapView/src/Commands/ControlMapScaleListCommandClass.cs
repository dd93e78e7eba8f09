/*
 * Drives a DevExpress bar combo box that shows and sets the map scale in the form "1:n".
 * SetBarEditItem attaches the repository combo box to the host's BarEditItem and wires selection
 * changes; a change parses the text with ConvertMapScaleToNumber and SetMapScale applies it to the
 * focus map. In the other direction, ControlsMapScaleZoomToolCommand_OnExtentUpdated writes the
 * current map scale into the box through ConvertNumberToMapScale. scaleValue holds the last scale
 * set or read, so choosing that scale again triggers no redraw.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using KGIS.Framework.Menus;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Elrozo.Plugin.MapView.Commands
{
    public partial class ControlMapScaleListCommandClass : BaseCommand, ICombox
    {
        private IHookHelper m_hookHelper;

        private EngineEditorClass editor = new EngineEditorClass();

        /// <summary>
        /// 一级固定比例尺控件
        /// </summary>
        private BarEditItem _baritem = null;

        /// <summary>
        /// 编辑工具
        /// </summary>
        private ControlsEditingEditTool editTool = null;

        /// <summary>
        /// 比例尺数值
        /// </summary>
        private double scaleValue = 0;

        /// <summary>
        /// 固定比例尺下拉控件
        /// </summary>
        private RepositoryItemComboBox comboxEdit = new RepositoryItemComboBox();

        /// <summary>
        /// 获取当前桌面窗口
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        protected static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Gives the host the bar item; it stays null until SetBarEditItem receives a BarEditItem.
        /// </summary>
        public object BarEditItem
        {
            get
            {
                return this._baritem;
            }
        }

        public bool IsShowCaption
        {
            get
            {
                return true;
            }
        }

        public override string Caption
        {
            get
            {
                return "比例尺";
            }
        }


        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        public override void OnClick()
        {

        }

        private void ControlsMapScaleZoomToolCommand_OnExtentUpdated(object displayTransformation, bool sizeChanged, object newEnvelope)
        {
            // Without a coordinate system the box is not updated.
            if (this.m_hookHelper.ActiveView.FocusMap.SpatialReference == null)
                return;
            try
            {
                // ToInt32 throws on 64-bit if the handle does not fit in 32 bits; the catch below
                // logs that. The desktop window is Windows' own (user32): elsewhere it is skipped.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    int desktopHandler = ControlMapScaleListCommandClass.GetDesktopWindow().ToInt32();
                    this.m_hookHelper.ActiveView.Activate(desktopHandler);
                }

                this.SetComboxText(m_hookHelper.ActiveView.FocusMap.MapScale);
                // Rounded to a whole number, matching what ConvertMapScaleToNumber returns for
                // scales of 10 and above, so picking the shown value is seen as no change.
                scaleValue = Math.Round(m_hookHelper.ActiveView.FocusMap.MapScale);

            }
            catch (Exception e)
            {
                LogAPI.Debug(" 执行 ControlsMapScaleZoomToolCommand_OnExtentUpdated 时候失败，异常原因: " + e + " ; ");
            }
        }

        /// <summary>
        /// 设置比例尺数值文本
        /// </summary>
        /// <param name="scale"></param>
        private void SetComboxText(double scale)
        {
            _baritem.EditValue = ConvertNumberToMapScale(scale);
        }

        /// <summary>
        /// Fills the preset list from 1:250 to 1:1500000, in the "1:n" text form that
        /// ConvertMapScaleToNumber accepts.
        /// </summary>
        private void CreateCombox()
        {
            comboxEdit.SelectedIndexChanged += new EventHandler(ComboxEdit_SelectedIndexChanged);
            this.comboxEdit.Leave += new EventHandler(this.comboxEdit_Leave);
            comboxEdit.Items.Add("1:250");
            comboxEdit.Items.Add("1:500");
            comboxEdit.Items.Add("1:1000");
            comboxEdit.Items.Add("1:5000");
            comboxEdit.Items.Add("1:10000");
            comboxEdit.Items.Add("1:24000");
            comboxEdit.Items.Add("1:100000");
            comboxEdit.Items.Add("1:250000");
            comboxEdit.Items.Add("1:500000");
            comboxEdit.Items.Add("1:750000");
            comboxEdit.Items.Add("1:1500000");
        }

        private void SetMapScale(string scale)
        {

            // Blank text leaves the map scale unchanged.
            if (string.IsNullOrWhiteSpace(scale))
                return;

            double scaleNumber = 0;
            if (this.ConvertMapScaleToNumber(scale, out scaleNumber))
            {
                // scaleValue caches the scale last set from the list or followed from zooming, so
                // choosing the scale the map has does no refresh.
                if (scaleValue == scaleNumber)
                {
                    return;
                }
                else
                {
                    scaleValue = scaleNumber;
                    m_hookHelper.ActiveView.FocusMap.MapScale = scaleNumber;
                    m_hookHelper.ActiveView.Refresh();
                }
            }
        }

        /// <summary>
        /// 将比例尺的字符转换成数值
        /// </summary>
        /// <param name="strInput"></param>
        /// <param name="dblResult"></param>
        /// <returns></returns>
        private bool ConvertMapScaleToNumber(string strInput, out double dblResult)
        {
            // Commas and a leading "1:" are stripped before parsing, e.g. "1:24,000" becomes
            // "24000" and gives 24000; text that does not parse, or is negative, gives NaN and
            // false, while 0 passes as 0.
            String strInput2 = strInput.Replace(",", "");
            if (strInput2.StartsWith("1:"))
            {
                strInput2 = strInput2.Remove(0, 2);
            }
            double dblResult2;
            if (double.TryParse(strInput2, out dblResult2))
            {
                if (dblResult2 < 0)
                {
                    dblResult = Double.NaN;
                    return false;
                }
                else
                {
                    // Values between 0 and 10 keep three decimals, e.g. 2.34567 gives 2345.67,
                    // then 2346, then 2.346; all others round to whole numbers.
                    if (dblResult2 < 10 && dblResult2 > 0)
                    {
                        dblResult2 = 1000 * dblResult2;
                        dblResult2 = Math.Round(dblResult2);
                        dblResult = dblResult2 / 1000;
                    }
                    else
                    {
                        dblResult = Math.Round(dblResult2);
                    }
                    return true;
                }
            }
            else
            {
                dblResult = Double.NaN;
                return false;

            }
        }

        /// <summary>
        /// 将数值转换为比例尺格式的字符串
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private string ConvertNumberToMapScale(double num)
        {
            if (num < 0)
            {
                // Negative scales are shown as "1:0".
                return "1:0";
            }

            double num2;
            // Same rounding as ConvertMapScaleToNumber, so a value shown here parses back to the
            // same number.
            if (num < 10 && num > 0)
            {
                num = 1000 * num;
                num = Math.Round(num);
                num2 = num / 1000;
            }
            else
            {
                num2 = Math.Round(num);
            }
            string str = num2.ToString();
            int pointOffset = str.IndexOf(".");
            if (pointOffset < 0)
            {
                pointOffset = str.Length;
            }
            // Adds a comma every three digits left of the point, working from the right so earlier
            // indexes stay valid, e.g. 1234567 gets commas at 4 and then 1, giving "1,234,567",
            // and 24000 gives "24,000".
            if (pointOffset > 3)
            {
                for (int i = pointOffset; i > 3; i -= 3)
                {
                    str = str.Insert(i - 3, ",");
                }
            }
            return "1:" + str;
        }



        /// <summary>
        /// 切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // EditValue holds the chosen text; null means nothing was chosen.
                if (_baritem.EditValue != null)
                {
                    SetMapScale(_baritem.EditValue.ToString());
                }
            }
            catch(Exception ex)
            {
                LogAPI.Debug("比例尺 切换失败，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("比例尺 切换失败异常信息结束");
            }
        }



        /// <summary>
        /// 设置对象
        /// </summary>
        /// <param name="barItem"></param>
        public void SetBarEditItem(object barItem)
        {
            // Any other argument is ignored and leaves _baritem unchanged.
            if (barItem is BarEditItem)
            {
                this._baritem = barItem as BarEditItem;
                comboxEdit.AutoHeight = true;
                // The text region is hidden, so a scale is picked from the drop-down list.
                comboxEdit.TextEditStyle = TextEditStyles.HideTextEditor;
                comboxEdit.DropDownRows = 20;
                comboxEdit.SelectedIndexChanged += new EventHandler(ComboxEdit_SelectedIndexChanged);


                _baritem.EditWidth = 120;

                // Assigning the repository item makes the bar item show this combo box.
                _baritem.Edit = this.comboxEdit;
               
            }
        }
    }
}
