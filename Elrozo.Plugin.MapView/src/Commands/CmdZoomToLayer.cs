/*
 * Zooms the view to the area of interest of the layer returned by the hook's custom property; any
 * other object does nothing. A page layout hook sets the visible bounds of the screen display's
 * transformation, and any other hook sets the active view's Extent.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using KGIS.Framework.AE.ExtensionMethod;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using System;

namespace Elrozo.Plugin.MapView.Commands
{
    public class CmdZoomToLayer : BaseMapMenuCommand
    {
        public override void OnClick()
        {
            if (m_hookHelper == null)
                return;
            object focusMap = m_hookHelper.GetCustomProperty();
            if (focusMap is ILayer)
            {
                if (m_hookHelper.Hook is IPageLayoutControlDefault)
                { //Zoom to layer 方式1
                    IActiveView activeView = m_hookHelper.ActiveView;
                    IDisplayTransformation displayTransformation = activeView.ScreenDisplay.DisplayTransformation;
                    displayTransformation.VisibleBounds = (focusMap as ILayer).AreaOfInterest;
                    m_hookHelper.ActiveView.Refresh();
                }
                else
                {//Zoom to layer 方式2
                    // Setting Extent on the active view moves the map view itself to the layer's
                    // area.
                    m_hookHelper.ActiveView.Extent = (focusMap as ILayer).AreaOfInterest;
                }
                // Redraws after either path.
                m_hookHelper.ActiveView.Refresh();
            }
        }

        public override void OnCreate(object Hook)
        {
            try
            {
                // The helper is made only once, so later OnCreate calls keep the first hook;
                // errors are only logged.
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = Hook;
                }
            }
            catch (Exception e)
            {
                LogAPI.Debug("加载 缩放至图层 命令时发生异常，异常信息如下：");
                LogAPI.Debug(e);
                LogAPI.Debug("异常信息结束");
            }
        }
    }
}
