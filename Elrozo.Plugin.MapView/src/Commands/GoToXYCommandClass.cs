/*
 * Opens the go-to-XY window for the map the command is hooked to. OnCreate builds the hook helper
 * once, and OnClick passes it to GoToXYUi or shows a message when it is missing. Exceptions in
 * either step are logged and not rethrown.
 */
using System;
using Elrozo.Plugin.MapView.Views.GoToXYUi;
using KGIS.Framework.Commands;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Utils.Helper;
using KGIS.Framework.Utils;

namespace Elrozo.Plugin.MapView.Commands
{
    public class GoToXYCommandClass : BaseMenuCommand
    {
        /// <summary>
        /// This field is static, so one helper is shared by every instance; the first OnCreate to
        /// run sets the hook for all of them.
        /// </summary>
        public static IHookHelper m_hookHelper;
        public override void OnClick()
        {
            try
            {
                if (m_hookHelper != null)
                {
                    GoToXYUi xyui = new GoToXYUi(m_hookHelper);
                    xyui.ShowInMainWindow(false);
                }
                else
                {
                    MessageHelper.Show("hookHelper获取失败");
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("点击 转到xy 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("点击 转到xy 时异常信息结束");
            }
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
                LogAPI.Debug("初始化 转到xy 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("初始化 转到xy 时异常信息结束");
            }
        }
    }
}
