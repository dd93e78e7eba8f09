/*
 * Opens an area-calculation window for the feature layer held in the hook helper's custom
 * property. Only a feature layer leads to a window; any other property value makes the click do
 * nothing. Failures are shown to the user and logged.
 */
namespace Elrozo.Plugin.MapView.Commands
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Controls;
    using KGIS.Framework.AE.ExtensionMethod;
    using KGIS.Framework.Maps;
    using KGIS.Framework.Utils;
    using KGIS.Framework.Utils.Helper;
    using Elrozo.Plugin.MapView.Views;
    using System;

    public class ClaculationMJCmd : BaseMapMenuCommand
    {
        // Holds a WPF view: a field of the view's type would stop the class loading where there is no WPF.
        private dynamic window = null;
        public override void OnClick()
        {
            // OnCreate must have run first; without a helper the click is ignored.
            if (m_hookHelper == null) return;
            // 获取当前选择的图层
            IFeatureLayer selectedLayer = null;
            try
            {
                object customFocusMap = m_hookHelper.GetCustomProperty();
                if (customFocusMap != null && customFocusMap is ESRI.ArcGIS.Carto.ILayer)
                {
                    if (customFocusMap is IFeatureLayer)
                    {
                        selectedLayer = customFocusMap as IFeatureLayer;
                    }
                }

                if (selectedLayer != null)
                {
                    // A new window is built on every click; the field keeps only the latest one,
                    // and Window_Closed clears it when that window closes.
                    window = new UcClaculationMJView(selectedLayer);

                    // The layer name is put before the window's own title, so each window shows
                    // which layer it measures.
                    window.Title = (customFocusMap as ILayer).Name + window.Title;
                    window.ResizeMode = System.Windows.ResizeMode.NoResize;
                    window.Closed += new EventHandler(Window_Closed);
                    window.ShowInMainWindow(true);
                }
            }
            catch (Exception ex)
            {
                // The user sees the exception message in an error box, and the full exception goes
                // to the debug log between start and end marker lines.
                MessageHelper.ShowError(string.Format("计算椭球面积失败！{0}", ex.Message));
                LogAPI.Debug("计算椭球面积时发生异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("异常信息结束。");
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            window = null;
        }

        public override void OnCreate(object Hook)
        {
            try
            {
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = Hook;
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("加载 计算椭球面积 命令时发生异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("异常信息结束");
            }
        }
    }
}
