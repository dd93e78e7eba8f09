/*
 * Opens an attribute table panel for the feature layer held in the hook helper's custom property.
 * Open panels are kept in a list, and a click reuses the panel whose title matches the layer. The
 * panel's close event removes it from the list, so the next click for that layer builds a new one.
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
    using System.Collections.Generic;
    using System.Linq;

    public class CmdOpenAttrTable : BaseMapMenuCommand
    {
        private IFeatureLayer featureLayer = null;
        /// <summary>
        /// Panels opened through this command; an entry stays until its CloseViewHandler event
        /// fires.
        /// </summary>
        private List<ViewAttrTable> listPanel = new List<ViewAttrTable>();
        private ViewAttrTable uCAttribute_Form = null;

        public override void OnClick()
        {
            try
            {
                object customFocusMap = m_hookHelper.GetCustomProperty();

                featureLayer = customFocusMap as IFeatureLayer;
                // Panels are matched by this title alone, built from the layer name, so a layer
                // named Roads is matched against the panel titled 属性表_Roads.
                string PanelName = "属性表_" + featureLayer.Name;
                uCAttribute_Form = listPanel.FirstOrDefault(f => f.Title == PanelName);
                if (uCAttribute_Form == null || uCAttribute_Form.Title != PanelName)
                {
                    uCAttribute_Form = new ViewAttrTable(featureLayer, m_hookHelper);
                    uCAttribute_Form.CloseViewHandler += UCAttribute_Form_CloseViewHandler;
                    listPanel.Add(uCAttribute_Form);
                }
                uCAttribute_Form.ShowPanel();
            }
            catch (Exception E)
            {
                LogAPI.Debug("初始化 打开属性表 命令时异常，异常信息如下：");
                LogAPI.Debug(E);
                LogAPI.Debug("初始化 打开属性表 命令时异常信息结束");
            }
        }

        /// <summary>
        /// 关闭属性列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UCAttribute_Form_CloseViewHandler(object sender, EventArgs e)
        {
            try
            {
                ViewAttrTable view = sender as ViewAttrTable;
                // The panel is removed only if a listed panel has the same ID, so a close event
                // for a panel not in the list leaves the list unchanged.
                if (listPanel.FirstOrDefault(f => f.ID == view.ID) != null) listPanel.Remove(view);
            }
            catch (Exception E)
            {
                LogAPI.Debug("关闭属性列表异常，异常信息如下：");
                LogAPI.Debug(E);
                LogAPI.Debug("关闭属性列表异常信息结束");
            }
        }

        public override void OnCreate(object Hook)
        {
            try
            {
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                }
                // Hook is reassigned on every call, so a later OnCreate points the same helper at
                // the new hook.
                m_hookHelper.Hook = Hook;
            }
            catch (Exception E)
            {
                LogAPI.Debug("初始化 打开属性表 命令时异常，异常信息如下：");
                LogAPI.Debug(E);
                LogAPI.Debug("初始化 打开属性表 命令时异常信息结束");
            }
        }
    }
}
