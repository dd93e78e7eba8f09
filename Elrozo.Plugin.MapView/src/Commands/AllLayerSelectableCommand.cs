/*
 * Toggles whether every feature layer in the map can be selected. Each click flips one stored flag
 * and applies it to all layers the map service returns. The caption is read from the same flag, so
 * it always names the action the next click will perform.
 */
namespace Elrozo.Plugin.MapView.Commands
{
    using ESRI.ArcGIS.ADF.BaseClasses;
    using ESRI.ArcGIS.Controls;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.SystemUI;
    using KGIS.Framework.Maps;
    using System;
    using System.Collections.Generic;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using KGIS.Framework.Utils;
    using KGIS.Framework.Utils.Helper;
    using DevExpress.XtraBars;
    using System.Windows;
    using KGIS.Framework.AE.ExtensionMethod;

    public class AllLayerSelectableCommand : BaseCommand, ICommandSubType
    {
        private IHookHelper m_hookHelper = null;
        public Int64 m_subType = 2;
        /// <summary>
        /// Tracks the state this command last applied, not the layers' real state, so changes made
        /// to layers elsewhere are not seen here; it starts true, so the first click makes layers
        /// unselectable.
        /// </summary>
        private Boolean Selectable = true;
        
        public AllLayerSelectableCommand()
        { }

        public override void OnCreate(object hook)
        {
            if (m_hookHelper == null)
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
            }
        }

        public override void OnClick()
        {
            List<IFeatureLayer> allLayers = MapsManager.Instance.MapService.GetAllLayerInMap<IFeatureLayer>();
            // Flipped before the loop so every layer gets the new value; e.g. from true, the first
            // click sets each layer's Selectable to false and the caption switches to the "set all
            // layers selectable" text.
            Selectable = !Selectable;
            foreach (var layerItem in allLayers)
            {
                if (layerItem == null)
                {
                    continue;
                }
                if (!Selectable)
                {
                    layerItem.Selectable = false;
                }
                else
                {
                    layerItem.Selectable = true;
                }
            }

        }

        public override System.Boolean Enabled
        { get { return true; } }

        /// <summary>
        /// Reports one subtype, since the stored subtype never changes what OnClick does.
        /// </summary>
        public int GetCount()
        {
            return 1;
        }

        public void SetSubType(int SubType)
        {
            this.m_subType = SubType;
        }

        public override System.String Caption
        {
            get
            {
                if (!Selectable)
                    return @"设置所有图层可选";
                else
                    return @"设置所有图层不可选";
            }
        }
    }
}
