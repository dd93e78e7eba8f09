/*
 * Makes one feature layer the only selectable layer in the map, or the only unselectable one.
 * OnClick takes the layer from the hook helper's custom property, sets every feature layer in the
 * map to one value and that layer to the opposite value, then flips a flag held by the command.
 * Caption reads the same flag.
 */
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.SystemUI;
using KGIS.Framework.AE.ExtensionMethod;
using KGIS.Framework.Maps;
using System;
using System.Resources;
using System.Runtime.InteropServices;

namespace Elrozo.Plugin.MapView.Commands
{
    /// <summary>
    /// LayerSelectableOnlyOneCommand 的摘要说明。
    /// </summary>
    [Guid("d6cf0401-78d0-4f87-b6e4-7b306f7d2014")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("KGIS.Commands.LayerSelectableCommand")]
    public class LayerSelectableOnlyOneCommand : BaseCommand, ICommandSubType
    {
        /// <summary>
        /// 子类型
        /// </summary>
        public long m_subType = 1;

        /// <summary>
        /// 图层是否可选
        /// </summary>
        private bool Selectable = true;

        public LayerSelectableOnlyOneCommand()
        {
        }

        public void LayerSelectable()
        {
            return;
        }

        private IHookHelper m_hookHelper = null;

        #region Overridden Class Methods

        /// <summary>
        /// 初始化的动作
        /// </summary>
        /// <param name="hook"></param>
        public override void OnCreate(object hook)
        {
            if (m_hookHelper == null)
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
            }
        }

        /// <summary>
        /// 左键单击事件
        /// </summary>
        public override void OnClick()
        {
            IFeatureLayer pLayer = m_hookHelper.GetCustomProperty() as IFeatureLayer;  
            // When the custom property is not a feature layer, nothing changes, not even the flag.
            if (pLayer != null)
            {
              // If the clicked layer is in this list, the assignment after the loop overrides the
              // value the loop gave it, so that assignment must stay after the loop.
              var _list = MapsManager.Instance.MapService.GetAllLayerInMap<IFeatureLayer>();

              foreach (var item in _list)
              {
                if (null != item)
                {
                  item.Selectable = !Selectable;
                }
              }
                // Example: with the flag true, the other layers become unselectable and this one
                // selectable; the flag then turns false, so the next click reverses both.
                pLayer.Selectable = Selectable;
                Selectable = !Selectable;
            }
        }

        public override bool Enabled
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region ICommandSubType Members
        /// <summary>
        /// 设置包含有子菜单的子类型数目
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            return 1;
        }

        /// <summary>
        /// 设置子菜单各项
        /// </summary>
        /// <param name="SubType"></param>
        public void SetSubType(int SubType)
        {
            m_subType = SubType;
        }
        #endregion

        public override string Caption
        {
            // The flag belongs to the command and not to any layer, so the text alternates after
            // each click that changes layers, whichever layer was clicked.
            get { if (Selectable) return "将此图层设置成唯一可选图层"; return "将此图层设置成唯一不可选图层"; }
        }
    }
}
