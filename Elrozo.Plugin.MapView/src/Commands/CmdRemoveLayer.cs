/*
 * Removes the layer returned by the hook's custom property from the focus map after a yes/no
 * prompt, and clears the map's coordinate system when no layers remain. Enabled is recomputed on
 * each read and turns the command off for feature layers whose dataset browse name is BHTB or
 * DHCG.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using KGIS.Framework.AE.ExtensionMethod;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using System;

namespace Elrozo.Plugin.MapView.Commands
{
    public class CmdRemoveLayer : BaseMapMenuCommand
    {
        public override void OnClick()
        {
            if (m_hookHelper==null)
                return;
            object focusMap = m_hookHelper.GetCustomProperty();
            // Only a layer can be removed; a map, null or any other object makes the click do
            // nothing.
            if (focusMap is ILayer)
            {
                if (MessageHelper.ShowYesNoAndTips("是否确定移除该图层？") == System.Windows.Forms.DialogResult.Yes)
                {
                    m_hookHelper.FocusMap.DeleteLayer(focusMap as ILayer);
                    // With the last layer gone the map keeps no coordinate system, and CmdAddLayer
                    // skips its coordinate-system comparison while the map has none.
                    if (m_hookHelper.FocusMap.LayerCount==0)
                    {
                        m_hookHelper.FocusMap.SpatialReference = null;
                    }
                    
                }           
               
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
            catch (Exception e)
            {
                LogAPI.Debug("加载 移除图层 命令时发生异常，异常信息如下：");
                LogAPI.Debug(e);
                LogAPI.Debug("异常信息结束");
            }
        }

        // 重写 Enabled 属性以确保命令在初始化后知道是否启用
        public override bool Enabled
        {
            // Read anew on each query, so it follows whatever the custom property currently
            // returns.
            get { return ReomveISEnabled(); }
        }

        /// <summary>
        /// 设置 移除的图层10.2的设计文件和五市土地二调成果不让移除
        /// </summary>
        /// <returns></returns>
        private bool ReomveISEnabled()
        {
            bool enabledMark = true;
            try
            {
                object focusMap = m_hookHelper.GetCustomProperty();
                //新增判断是否选中了土地二调成果和设计文件
                if (focusMap is ILayer)
                {
                   // A layer that is not a feature layer gives null here, fails the IDataset test,
                   // and leaves the command enabled.
                   IFeatureLayer flayer= focusMap as IFeatureLayer;
                    // 通过图层的BrowseName来判断，如果是土地二调成果和设计文件则不可用，其他的为可用
                    if ((flayer is IDataset))
                    {
                        IDataset idata= (flayer as IDataset);
                        string nfFeatureClassName = idata.BrowseName;
                        // Exact, case-sensitive match; only these two browse names disable
                        // removal.
                        if (nfFeatureClassName=="BHTB"|| nfFeatureClassName=="DHCG")
                        {
                            enabledMark = false;
                        }
                        else
                        {
                            enabledMark = true;
                        }
                    }
                   
                }
                else
                {
                    enabledMark = true;
                }

                return enabledMark;
            }
            catch(Exception)
            {
                // Errors leave the command enabled, because enabledMark is set to false only just
                // before returning.
                return enabledMark;
            }
        }
    }
}
