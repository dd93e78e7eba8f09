using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.SystemUI;
using KGIS.Framework.AE.ExtensionMethod;
using System;
using System.Resources;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Maps;

namespace Elrozo.Plugin.MapView.Commands
{
    /// <summary>
    /// LayerSelectableCommand 的摘要说明。
    /// </summary>
    [Guid("d6cf0401-78d0-4f87-b6e4-7b306f7d2014")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("KGIS.Commands.LayerSelectableCommand")]
    public class LayerSelectableCommand : BaseCommand, ICommandSubType
    {
        /// <summary>
        /// 子类型
        /// </summary>
        public long m_subType = 2;

        /// <summary>
        /// 图层是否可选
        /// </summary>
        private bool Selectable = true;

        public LayerSelectableCommand()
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
            // The flag flips before it is used, so the first click makes the layer unselectable.
            // It is read from the layer first when there is one. It also flips when the custom
            // property is not a feature layer.
            if (pLayer != null)
                Selectable = pLayer.Selectable;
            Selectable = !Selectable;
            if (pLayer != null)
            {
                if (false == Selectable)
                {
                    pLayer.Selectable = false;
                }
                else
                {
                    pLayer.Selectable = true;
                }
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
            // While Selectable is true, the caption offers to make the layer unselectable, which
            // is what the next click does.
            get
            {
                IFeatureLayer pLayer = m_hookHelper == null ? null : m_hookHelper.GetCustomProperty() as IFeatureLayer;
                if (pLayer != null)
                    Selectable = pLayer.Selectable;
                if (!Selectable) return "图层可选"; return "图层不可选";
            }
        }
    }
}
