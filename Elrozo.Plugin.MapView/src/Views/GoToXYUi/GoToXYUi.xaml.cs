/*
 * Window that takes X and Y typed by the user and moves the map there. Key presses into both boxes
 * are filtered to digits, dot and minus. GotoXy parses the boxes, zooms to the point through the
 * hook's actions, centres the map control on it and pans. Any failure after the empty-field check
 * is caught and logged.
 */
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

using System;
using System.Text.RegularExpressions;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Elrozo.Plugin.MapView.Views.GoToXYUi
{
    /// <summary>
    /// GoToXYUi.xaml çš„äº¤äº’é€»è¾‘
    /// </summary>
    public partial class GoToXYUi : KGIS.Framework.Utils.BaseWindow
    {

        /// <summary>
        /// Set once in the constructor from the object passed in. All map calls in GotoXy go
        /// through it.
        /// </summary>
        IHookHelper m_hookHelper;

        public GoToXYUi( object Helpers)
        {
            try
            {
                // The as cast yields null rather than throwing when the object is not an
                // IHookHelper. In that case GotoXy later fails on its first use and only logs the
                // error.
                if (this.m_hookHelper == null)
                {
                    this.m_hookHelper = Helpers as IHookHelper;
                }
            }
            catch (Exception ex)
            {
                KGIS.Framework.Utils.LogAPI.Debug("初始化 转到XY页面 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(ex);
                KGIS.Framework.Utils.LogAPI.Debug("初始化 转到XY页面 时异常信息结束");
            }
            InitializeComponent();
        }


        private void Btn_GotoXy_Click(object sender, RoutedEventArgs e)
        {
           
            this.GotoXy();
        }

        public void GotoXy()
        {
            try
            {
                // Text that is empty or only spaces in either box shows a message and stops before
                // any parsing.
                if (this.Txt_X.Text.Trim() == "" || this.Txt_Y.Text.Trim() == "")
                {

                    KGIS.Framework.Utils.Helper.MessageHelper.Show("X或Y轴为空，请重新输入！");
                    return;
                }
                // Parsing uses the current culture. Input that passes the key filter but is not a
                // number, such as "-" or "1.2.3", throws here, and the catch below logs it.
                double X = Double.Parse(this.Txt_X.Text);
                double Y = Double.Parse(this.Txt_Y.Text);

                IPoint pPoint = new PointClass();
                pPoint.X = X;
                pPoint.Y = Y;
                // Hook actions work on an array of geometries, so the single point is wrapped in
                // one.
                ESRI.ArcGIS.esriSystem.IArray pArray = new ESRI.ArcGIS.esriSystem.ArrayClass();
                pArray.Add(pPoint);

                IHookActions pHook = m_hookHelper as IHookActions;
                pHook.DoActionOnMultiple(pArray, esriHookActions.esriHookActionsZoom);

                // Pending window messages are pumped and the screen display is updated, so the
                // zoom is drawn before the map is centred.
                System.Windows.Forms.Application.DoEvents();
                this.m_hookHelper.ActiveView.ScreenDisplay.UpdateWindow();

                // The hook has to be a map control. Otherwise the cast yields null and CenterAt
                // throws into the catch.
                IMapControl2 MapControl = this.m_hookHelper.Hook as IMapControl2;
                MapControl.CenterAt(pPoint);
                pHook.DoActionOnMultiple(pArray, esriHookActions.esriHookActionsPan);
            }
            catch (Exception ex)
            {
                KGIS.Framework.Utils.LogAPI.Debug("执行 定位XY方法 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(ex);
                KGIS.Framework.Utils.LogAPI.Debug("执行 定位XY方法 时异常信息结束");
            }
        }

        /// <summary>
        /// æ˜¾ç¤ºçª—体传入的xy坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetXYValue(int x,int y)
        {
          this.Txt_X.Text =x.ToString();
          this.Txt_Y.Text = y.ToString();
        }

        private void BaseWindow_Closed(object sender, EventArgs e)
        {

            this.Close();
        }

        /// <summary>
        /// Setting Handled to true rejects the keystroke. "a" or "," is blocked, while "-" and "."
        /// pass anywhere in the text.
        /// </summary>
        private void Txt_Y_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                Regex nonNumeric = new Regex("[^0-9.-]+");
                e.Handled = nonNumeric.IsMatch(e.Text);

            }
            catch (Exception ex)
            {
                KGIS.Framework.Utils.LogAPI.Debug("验证Y轴输入是否合法 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(ex);
                KGIS.Framework.Utils.LogAPI.Debug("验证Y轴输入是否合法 时异常信息结束");
            }
        }

        private void Txt_X_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // The same filter as the Y box.
                Regex nonNumeric = new Regex("[^0-9.-]+");
                e.Handled = nonNumeric.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                KGIS.Framework.Utils.LogAPI.Debug("验证X轴输入是否合法 时异常，异常信息如下：");
                KGIS.Framework.Utils.LogAPI.Debug(ex);
                KGIS.Framework.Utils.LogAPI.Debug("验证X轴输入是否合法 时异常信息结束");
            }
        }
    }
}
