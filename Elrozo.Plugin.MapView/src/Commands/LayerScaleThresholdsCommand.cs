/*
 * Clears a layer's visible scale range and redraws the map. The layer comes from the hook helper's
 * custom property, which OnCreate builds only the first time it runs.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.AE.ExtensionMethod;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using System;

namespace Elrozo.Plugin.MapView.Commands
{
    public class LayerScaleThresholdsCommand : BaseMapMenuCommand
    {
        public override void OnClick()
        {
            ILayer layer = (ILayer)m_hookHelper.GetCustomProperty();
            // Setting both limits to 0 removes the scale range, so the layer draws at any map
            // scale.
            layer.MaximumScale = 0;
            layer.MinimumScale = 0;
            // Null data and envelope redraw the geography phase over the whole view.
            m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, null);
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
                LogAPI.Debug("加载 缩放至图层 命令时发生异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("异常信息结束");
            }
        }
    }
}
