/*
 * Deletes every graphic element from the active view's graphics container. When the hook is a map
 * control, it then clears the control's current tool and refreshes the view. Without a hook helper
 * the user gets a message instead, and any exception while clearing is only logged.
 */
namespace Elrozo.Plugin.MapView.Commands
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Controls;
    using KGIS.Framework.AE.ExtensionMethod;
    using KGIS.Framework.Commands;
    using KGIS.Framework.Utils;
    using KGIS.Framework.Utils.Helper;
    using System;

    public class ClearAllGraphicsCommand : BaseMenuCommand
    {
        public IHookHelper m_hookHelper = null;
        public override void OnClick()
        {
            try
            {
                if (m_hookHelper != null)
                {

                    IGraphicsContainer pGraphicsContainer = m_hookHelper.ActiveView.GraphicsContainer;

                    if (null == pGraphicsContainer)
                    {
                        return;
                    }

                    pGraphicsContainer.DeleteAllElements();

                    // The redraw happens only for an IMapControl4 hook; for any other hook the
                    // elements are deleted but no refresh is issued here. Setting CurrentTool to
                    // null leaves the map control with no active tool.
                    if (m_hookHelper != null && m_hookHelper.Hook != null && m_hookHelper.Hook is IMapControl4)
                    {
                        IMapControl4 pMapControl = m_hookHelper.Hook as IMapControl4;
                        pMapControl.CurrentTool = null;
                        (m_hookHelper.Hook as IMapControl4).ActiveView.Refresh();
                    }
                }
                else
                {
                    MessageHelper.Show("hookHelper获取失败");
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("点击 清除图形 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("点击 清除图形 时异常信息结束");
            }
        }

        public override void OnCreate(object Hook)
        {
            try
            {
                if (Hook != null)
                {
                    if (m_hookHelper == null)
                    {
                        m_hookHelper = new HookHelperClass();
                        m_hookHelper.Hook = Hook;
                    }

                    // A hook with no active view leaves the helper null, so OnClick shows the
                    // failure message.
                    if (m_hookHelper.ActiveView == null)
                    {
                        m_hookHelper = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // After an initialisation error the helper is replaced by one with a null hook, so
                // it is not null when OnClick checks it.
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = null;

                LogAPI.Debug("初始化 清除图形 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("初始化 清除图形 时异常信息结束");
            }
        }
    }
}
